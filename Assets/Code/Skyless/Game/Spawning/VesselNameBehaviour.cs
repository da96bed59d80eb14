using TMPro;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Spawning
{
    /// <summary>
    /// The name label over a named vessel: shown when the player first sights it (if its type may be named now), hidden when it dies.
    /// </summary>
    public class VesselNameBehaviour : MonoBehaviour
    {
        public TMP_Text NameText;
        public GameObject Label;

        public string TypeName { get; private set; }
        public string VesselName { get; private set; }

        public bool Showing
        {
            get { return Label != null && Label.activeSelf; }
        }

        void Awake()
        {
            if (Label != null)
            {
                // The label starts hidden until Sighted shows it.
                Label.SetActive(false);
            }
        }

        public void SetName(string typeName, string vesselName)
        {
            TypeName = typeName;
            VesselName = vesselName;
            if (NameText != null)
            {
                // The vessel name follows the type in TMP rich-text italics; with no vessel name
                // only the type shows.
                NameText.text = string.IsNullOrEmpty(vesselName) ? typeName : typeName + " <i>" + vesselName + "</i>";
            }
        }

        public void Sighted(bool canDisplay)
        {
            // Needs a type name from SetName first; canDisplay false never hides a label already
            // showing.
            if (canDisplay && Label != null && !string.IsNullOrEmpty(TypeName))
            {
                Label.SetActive(true);
            }
        }

        public void OnKill()
        {
            if (Label != null)
            {
                Label.SetActive(false);
            }
        }
    }
}
