/*
 * Tests whether a GameObject or Component carries the tag whose name matches a TagName value.
 */
using System;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Helpers
{
    public static class TagHelpers
    {
        public static bool HasTag(this GameObject taggableObject, TagName tag)
        {
            // The Equals(null) check also catches destroyed Unity objects, so a null or destroyed
            // object returns false without reading the tag.
            if (taggableObject == null || taggableObject.Equals(null))
                return false;
            
            try
            {
                // Compares against the enum member's name, so the Unity tag must be spelled
                // exactly like that member.
                return taggableObject.tag == tag.ToString();
            }
            catch (Exception e)
            {
                Debug.Log("Error in tag match" + e.Message);
            }

            return false;
        }

        public static bool HasTag(this Component taggableObject, TagName tag)
        {
            // This overload has no null guard, so a null or destroyed component fails inside the
            // try block; the exception is logged and the method returns false.
            try 
            {
                return taggableObject.tag == tag.ToString();
            }
            catch (Exception e)
            {
                Debug.Log("Error in tag match" + e.Message);
            }

            return false;
        }
    }
}
