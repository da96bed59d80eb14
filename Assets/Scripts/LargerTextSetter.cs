/*
 * Scales a TextMeshProUGUI or legacy Text component up by ScaleUpAmmount while the large-font
 * preference is on, and back to its recorded size when it is off. The original size is recorded
 * once. The component then subscribes to the game state's LargeFontEnabled stream and reapplies
 * the size on each change. The services come from Zenject injection in Start or from ManualInject;
 * Start skips its setup if ManualInject already ran.
 */
using UnityEngine;
using Zenject;
using Skyless.Assets.Code.Skyless.Game.Services;
using TMPro;
using UniRx;
using UnityEngine.UI;

public class LargerTextSetter : MonoBehaviour
{
    /// <summary>
    /// Zero means "not recorded yet". UpdateOrginalFontSize only reads the component's size while
    /// this is zero, so a later scaled size is never taken as the original.
    /// </summary>
    float originalTextSize = 0;
    bool manuallyInjected = false;
    [Inject] IPreferencesService _preferencesService;
    [Inject] IGameState _gameState;

    System.IDisposable disposable;



    public float ScaleUpAmmount = 1.5f;

    void Start()
    {
        if(manuallyInjected){
            return;
        }
        UpdateOrginalFontSize();

        // Subscribe to changes (e.g., BehaviorSubject or observable bool) and update on each event
        if (_gameState != null)
        {
            disposable = _gameState.LargeFontEnabled.Subscribe(_ => UpdateFont());
            UpdateFont();
        }

    }

    void UpdateOrginalFontSize()
    {
        if (originalTextSize == 0)
        {

            TextMeshProUGUI tmp = GetComponent<TextMeshProUGUI>();
            if (tmp != null)
            {
                originalTextSize = tmp.fontSize;
            }
            else
            {
                Text text = GetComponent<Text>();
                if (text != null)
                {
                    originalTextSize = text.fontSize;
                }
            }
        }
    }



    /// <summary>
    /// For instances created outside the container. It sets the flag first so Start does not
    /// subscribe a second time.
    /// </summary>
    public void ManualInject(IPreferencesService preferencesService, IGameState gameState)
    {
        manuallyInjected = true;
        UpdateOrginalFontSize();
        _preferencesService = preferencesService;
        _gameState = gameState;

        disposable = _gameState.LargeFontEnabled.Subscribe(_ => UpdateFont());
        UpdateFont();
    }

    public void ManualDispose()
    {
        disposable?.Dispose();
    }

    void OnDestroy()
    {
        disposable?.Dispose();
    }

    // Call this whenever the font size might need to update
    public void UpdateFont()
    {

        // The stream's value is ignored; the preference service decides. Example: an original size
        // of 20 with 1.5 gives 30. Legacy Text truncates to int, so 15 becomes 22. TextMeshPro
        // auto-sizing is switched off when enlarging so the fixed size applies.
        if (gameObject != null && _preferencesService != null)
        {
            TextMeshProUGUI tmp = GetComponent<TextMeshProUGUI>();
            if (tmp != null)
            {
                if (_preferencesService.LargeFontEnabled)
                {
                    tmp.enableAutoSizing = false;
                    tmp.fontSize = originalTextSize * ScaleUpAmmount;
                }
                else
                {
                    tmp.fontSize = originalTextSize; // Restore normal size
                }
            }
            else
            {
                Text uiText = GetComponent<Text>();
                if (uiText != null)
                {
                    if (_preferencesService.LargeFontEnabled)
                    {
                        uiText.fontSize = (int)(originalTextSize * ScaleUpAmmount);
                    }
                    else
                    {
                        uiText.fontSize = (int)originalTextSize;
                    }
                }
            }
        }
    }
}
