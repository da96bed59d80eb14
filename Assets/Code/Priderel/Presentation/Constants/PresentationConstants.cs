/*
 * Shared string tag for the default quality group.
 */
namespace Skyless.Assets.Code.Priderel.Presentation.Constants {
    public static class PresentationConstants {
        public static string DEFAULT_QUALITY_GROUP_TAG = "zzz_default";
    }
}
