/*
 * Picks a screen-width tier at startup and adapts the UI assets to it. Awake asks
 * GetResolutionType for the tier, stores a suffix and pixel size in GameParams.Instance, and
 * points the atlases in usedAtlasses at replacements loaded from Resources under "Atlases/", using
 * the tier's name list. It then rescales dynamic fonts by the pixel size and unloads unused
 * assets.
 */
using UnityEngine;

public class ResolutionSwitchController : MonoBehaviour {
    public const int FREE_RESOLUTION_TYPE = 0;
    public const int SD_RESOLUTION_TYPE = 1;
    public const int HD_RESOLUTION_TYPE = 2;
    public const int SHD_RESOLUTION_TYPE = 3;
    public const int SSD_RESOLUTION_TYPE = 4;
    public const int FHD_RESOLUTION_TYPE = 5;

    private const int SDResolutionCutOff = 480;
    private const int SSDResolutionCutOff = 800;
    private const int HDResolutionCutOff = 960;
    private const int FHDResolutionCutOff = 1440;
    private const int SHDResolutionCutOff = 2048;

    public UIAtlas[] usedAtlasses;
    public string[] lowResAtlasses;
    public string[] highResAtlasses;
    public string[] superHighResAtlasses;
    public UIFont[] usedFonts;
    public int[] defFontSizes;

    void Awake() {
        string resolutionSuffix = string.Empty;
        float pixelSize = 1.0f;
        // These defaults stand for any tier that no case matches, such as FREE_RESOLUTION_TYPE.
        string[] resources = highResAtlasses;
        switch(GetResolutionType()) {
            case SHD_RESOLUTION_TYPE:
                resolutionSuffix = "@4x";
                pixelSize = 0.5f;
                resources = superHighResAtlasses;
                break;
            case FHD_RESOLUTION_TYPE:
                resolutionSuffix = "@4x";
                pixelSize = 0.67f;
                resources = superHighResAtlasses;
                break;
            case HD_RESOLUTION_TYPE:
                resolutionSuffix = "@2x";
                pixelSize = 1.0f;
                resources = highResAtlasses;
                break;
            case SSD_RESOLUTION_TYPE:
                resolutionSuffix = "@2x";
                pixelSize = 1.5f;
                resources = highResAtlasses;
                break;
            case SD_RESOLUTION_TYPE:
                resolutionSuffix = string.Empty;
                pixelSize = 2.0f;
                resources = lowResAtlasses;
                break;
        }

        GameParams.Instance.resolutionSuffix = resolutionSuffix;
        GameParams.Instance.pixelSize = pixelSize;

        // Atlases and names pair up by index, and the loop stops once the name list runs out. A
        // missing prefab or UIAtlas component leaves that atlas without a new replacement.
        for (int i = 0; i < usedAtlasses.Length; ++i) {
            if (resources.Length <= i) {
                break;
            }
            GameObject newAtlasContainer = Resources.Load("Atlases/" + resources[i], typeof(GameObject)) as GameObject;
            if (newAtlasContainer != null) {
                UIAtlas newAtlas = newAtlasContainer.GetComponent<UIAtlas>();
                if (newAtlas != null) {
                    usedAtlasses[i].replacement = newAtlas;
                }
            }
        }

        for (int i = 0; i < usedFonts.Length; ++i) {
            if (usedFonts[i] == null) {
                continue;
            }
            if (!usedFonts[i].isDynamic) {
                continue;
            }
            // Fonts pair with defFontSizes by index. Null or non-dynamic fonts and sizes of zero
            // or less are skipped, and the loop stops at the end of the size list.
            if (defFontSizes.Length <= i) {
                break;
            }
            if(defFontSizes[i] <= 0) {
                continue;
            }
            // A smaller pixel size gives a larger font. For example, size 20 at 0.67 gives 20 /
            // 0.67 = 29.85, which rounds to 30.
            usedFonts[i].dynamicFontSize = Mathf.RoundToInt(defFontSizes[i] / pixelSize);
        }

        // reclaim unused assets to free memory
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Cutoffs are checked from the largest down, so a width of 1080 gives HD, exactly 2048 gives
    /// SHD, and 799 gives SD.
    /// </summary>
    public static int GetResolutionType() {
        int screenWidth = Screen.width;
        if (screenWidth >= SHDResolutionCutOff) {
            return SHD_RESOLUTION_TYPE;
        } else if (screenWidth >= FHDResolutionCutOff) {
            return FHD_RESOLUTION_TYPE;
        } else if (screenWidth >= HDResolutionCutOff) {
            return HD_RESOLUTION_TYPE;
        } else if (screenWidth >= SSDResolutionCutOff) {
            return SSD_RESOLUTION_TYPE;
        }

        return SD_RESOLUTION_TYPE;
    }
}
