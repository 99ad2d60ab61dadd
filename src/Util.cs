/*
 * Shared helpers for random ranges, texture building and resizing, number and location formatting,
 * screen capture, world-space selection lines and rich-text highlighting. Most texture methods
 * read a source with GetPixels32, fill a new ARGB32 texture pixel by pixel, and then call
 * SetPixels32 and Apply. The highlight methods wrap a span in <b><color=…> markup built from the
 * three Highlight constants. highlightWord and smartHighlight find the span and pass it to
 * highlightText, and HighlightStride lets smartHighlight skip markup it has just inserted.
 * Player-facing words come from StringList lookups and colours from GuiStyles.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Planetbase
{
    public static class Util
    {
        public const string HighlightPrefix1 = "<b><color=\"";
        public const string HighlightPrefix2 = "\">";
        public const string HighlightSuffix = "</color></b>";

        /// <summary>
        /// Length of the fixed markup highlightText adds around a span, not counting the colour
        /// string: 11 + 2 + 12 = 25 characters.
        /// </summary>
        public static readonly int HighlightStride = HighlightPrefix1.Length + HighlightPrefix2.Length + HighlightSuffix.Length;
        /// <summary>
        /// Word boundaries used by highlightWord and for splitting tokens in smartHighlight.
        /// </summary>
        public static readonly char[] Separators = {' ', '(', ')', ',', '.', '\n', '\t', '\r'};
        /// <summary>
        /// Checked in this order by smartHighlight; after a token loses "s", its shortened form is
        /// tested against "es", so "Domes" becomes "Dome".
        /// </summary>
        public static readonly string[] PluralEndings = {"s", "es"};

        /// <summary>
        /// Maps NextDouble's [0, 1) onto [min, max): with min 2, max 6 and a draw of 0.5, the
        /// result is 4.
        /// </summary>
        public static float range(this System.Random random, float min, float max)
        {
            return min + (float) random.NextDouble() * (max - min);
        }

        /// <summary>
        /// Builds a Planetbase path under the user's Documents folder; the folder is not created
        /// here.
        /// </summary>
        public static string getFilesFolder()
        {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Planetbase";
        }
        /// <summary>
        /// Fills every pixel with one colour. Only SetPixels32 is called, so the caller must call
        /// Apply before the change is uploaded.
        /// </summary>
        public static void initTexture(Texture2D texture, Color32 color)
        {
            var count = texture.width * texture.height;
            var colors = new Color32[count];
            for (var i = 0; i < colors.Length; ++i)
            {
                colors[i] = color;
            }
            texture.SetPixels32(colors);
        }
        /// <summary>
        /// Works on an Instantiate copy, so the source texture keeps its size and pixels.
        /// </summary>
        public static Texture2D createRescaled(Texture2D texture, int width, int height)
        {
            var duplicate = Texture2D.Instantiate(texture);
            rescaleTexture(duplicate, width, height);
            return duplicate;
        }
        /// <summary>
        /// Samples the texture bilinearly at normalised coordinates x/width and y/height into a
        /// buffer before Resize, because the resized texture no longer holds the old image. A
        /// 4-wide target samples at u = 0, 0.25, 0.5 and 0.75.
        /// </summary>
        public static void rescaleTexture(Texture2D texture, int width, int height)
        {
            var colors = new Color[width * height];
            for (var x = 0; x < width; ++x)
            {
                for (var y = 0; y < height; ++y)
                {
                    colors[y * width + x] = texture.GetPixelBilinear((float)x / width, (float)y / height);
                }
            }
            texture.Resize(width, height);
            texture.SetPixels(colors);
            texture.Apply();
        }

        /// <summary>
        /// Widens a texture without stretching its ends: the source's left and right halves are
        /// copied unchanged to the two ends, and the gap is filled by repeating source column
        /// width/2. For a 64-wide source and aspect 2, newWidth is 128; columns 0–31 and 96–127
        /// come from source columns 0–31 and 32–63, and columns 32–95 all copy source column 32.
        /// </summary>
        public static Texture2D stretchToAspect(Texture2D texture, float aspect)
        {
            var newWidth = Mathf.RoundToInt(texture.width * aspect);
            var newTexture = new Texture2D(newWidth, texture.height, TextureFormat.ARGB32, false, true);
            newTexture.wrapMode = TextureWrapMode.Clamp;
            var sourceColors = texture.GetPixels32();
            var targetColors = newTexture.GetPixels32();
            var edgeWidth = texture.width / 2;
            var height = texture.height;
            var width = texture.width;
            for (var y = 0; y < height; ++y)
            {
                for (var x = 0; x < edgeWidth; ++x)
                {
                    targetColors[y * newWidth + x] = sourceColors[y * width + x];
                }
            }
            var rightOffset = newWidth - edgeWidth;
            for (var y = 0; y < height; ++y)
            {
                for (var x = 0; x < edgeWidth; ++x)
                {
                    targetColors[y * newWidth + rightOffset + x] = sourceColors[y * width + edgeWidth + x];
                }
            }
            for (var y = 0; y < height; ++y)
            {
                for (var x = edgeWidth; x < newWidth - edgeWidth; ++x)
                {
                    targetColors[y * newWidth + x] = sourceColors[y * width + edgeWidth];
                }
            }
            newTexture.SetPixels32(targetColors);
            newTexture.Apply();
            return newTexture;
        }

        /// <summary>
        /// Same three-part copy as stretchToAspect along the vertical axis. The first and last
        /// height/2 rows come from the two halves of the source, every row in between repeats
        /// source row height/2, and the width is unchanged.
        /// </summary>
        public static Texture2D stretchToAspectVertical(Texture2D texture, float aspect)
        {
            var newHeight = Mathf.RoundToInt(texture.height * aspect);
            var newTexture = new Texture2D(texture.width, newHeight, TextureFormat.ARGB32, false, true);
            newTexture.wrapMode = TextureWrapMode.Clamp;
            var sourceColors = texture.GetPixels32();
            var targetColors = newTexture.GetPixels32();
            var edgeHeight = texture.height / 2;
            var width = texture.width;
            for (var x = 0; x < width; ++x)
            {
                for (var y = 0; y < edgeHeight; ++y)
                {
                    targetColors[y * width + x] = sourceColors[y * width + x];
                }
            }
            var bottomOffset = newHeight - edgeHeight;
            for (var x = 0; x < width; ++x)
            {
                for (var y = 0; y < edgeHeight; ++y)
                {
                    targetColors[(bottomOffset + y) * width + x] = sourceColors[(edgeHeight + y) * width + x];
                }
            }
            for (var y = edgeHeight; y < newHeight - edgeHeight; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    targetColors[y * width + x] = sourceColors[edgeHeight * width + x];
                }
            }
            newTexture.SetPixels32(targetColors);
            newTexture.Apply();
            return newTexture;
        }

        /// <summary>
        /// Blends overlayTexture onto baseTexture by the overlay's alpha while keeping the base
        /// alpha. A fully transparent overlay pixel leaves the base pixel as it is, and the result
        /// has the base texture's size.
        /// </summary>
        public static Texture2D blendImages(Texture2D baseTexture, Texture2D overlayTexture)
        {
            var texWidth = baseTexture.width;
            var width = texWidth;
            var height = baseTexture.height;
            const TextureFormat format = TextureFormat.ARGB32;
            var texture = new Texture2D(baseTexture.width, baseTexture.height, format, false, true);
            texture.filterMode = FilterMode.Trilinear;
            var colors = texture.GetPixels32();
            var baseColors = baseTexture.GetPixels32();
            var topColors = overlayTexture.GetPixels32();
            if (texWidth != overlayTexture.width)
            {
                Debug.LogWarning("Images are not the same dimensions on icon " + overlayTexture.name + ": " +
                                 baseTexture.width + "x" + baseTexture.height + " vs " +
                                 overlayTexture.width + "x" + overlayTexture.height);
            }
            // When the overlay is an integer multiple wider, every topScale-th overlay pixel is
            // sampled along both axes. With a 32-wide base and a 64-wide overlay, topScale is 2
            // and base pixel (3, 5) reads index (5·2·32 + 3)·2 = 646, which is overlay row 10,
            // column 6 (10·64 + 6). This row step assumes the overlay is scaled by the same factor
            // in height.
            int topScale = Mathf.Max(1, overlayTexture.width / baseTexture.width);
            for (var y = 0; y < height; ++y)
            {
                for (var x = 0; x < width; ++x)
                {
                    var i = y * width + x;
                    var baseColor = baseColors[i];
                    var topColor = topColors[(y * topScale * texWidth + x) * topScale];
                    var blendColor = new Color32();
                    var topAlpha = topColor.a;
                    if (topAlpha > 0)
                    {
                        // A top alpha of 128 moves the colour about halfway from base to overlay;
                        // the lerped alpha is then replaced by the base alpha.
                        blendColor = Color32.Lerp(baseColor, topColor, topAlpha / 255.0f);
                        blendColor.a = baseColor.a;
                    }
                    else
                    {
                        blendColor = baseColor;
                    }
                    colors[i] = blendColor;
                }
                texture.SetPixels32(colors);
                texture.Apply();
            }
            return texture;
        }
        public static Texture2D applyColor(Texture2D baseTexture)
        {
            return applyColor(baseTexture, GuiStyles.UiColorMain);
        }
        /// <summary>
        /// Tints a greyscale mask: the red channel sets how far each pixel moves from transparent
        /// black toward color (r = 255 gives color, r = 0 gives black). Alpha is copied from the
        /// source, overriding the lerped alpha.
        /// </summary>
        public static Texture2D applyColor(Texture2D baseTexture, Color32 color)
        {
            var texture = new Texture2D(baseTexture.width, baseTexture.height, TextureFormat.ARGB32, false, true);
            texture.filterMode = FilterMode.Trilinear;
            var colors = texture.GetPixels32();
            var baseColors = baseTexture.GetPixels32();
            var black = new Color32(0, 0, 0, 0);
            for (var i = 0; i < baseColors.Length; ++i)
            {
                colors[i] = Color32.Lerp(black, color, baseColors[i].r / 255.0f);
                colors[i].a = baseColors[i].a;
            }
            texture.SetPixels32(colors);
            texture.Apply();
            return texture;
        }

        public static string powerToString(int power)
        {
            return gridResourceToString(power) + " KW";
        }
        /// <summary>
        /// Formats the amount divided by 1000 with only as many decimals as it needs: 12345 gives
        /// "12" (10000 and over are truncated), 3000 gives "3", 2500 gives "2.5" and 2550 gives
        /// "2.55". The decimal separator follows the current culture.
        /// </summary>
        public static string gridResourceToString(int amount)
        {
            if (amount >= 10000)
            {
                return (amount/1000).ToString();
            }
            if (amount % 1000 == 0)
            {
                return (amount / 1000).ToString();
            }
            if (amount % 100 == 0)
            {
                return (amount * 0.001f).ToString("0.0");
            }
            return (amount * 0.001f).ToString("0.00");
        }

        public static bool isMouseOnRect(Rect rect)
        {
            var mousePosition = Input.mousePosition;
            // Input.mousePosition counts y upward from the bottom of the screen while GUI rects
            // count downward from the top, so y is flipped before the test.
            return rect.Contains(new Vector2(mousePosition.x, Screen.height - Input.mousePosition.y));
        }

        /// <summary>
        /// Builds a LineRenderer from pos0 to pos1 with five points at 0, 1/4, 1/2, 3/4 and all of
        /// the way, in world space so the parent's transform does not move them. Without a
        /// material, it uses the LinkLines material and colours it through a property block with
        /// the selection colour, leaving the shared material unchanged.
        /// </summary>
        public static GameObject createLine(Vector3 pos0, Vector3 pos1, GameObject parent, float size = 0.5f, Material material = null)
        {
            var gameObject = new GameObject();
            if (parent != null)
            {
                gameObject.transform.parent = parent.transform;
            }
            gameObject.layer = Constants.LayerIgnoreRaycasts;
            var lineRenderer = gameObject.AddComponent<LineRenderer>();
            lineRenderer.SetWidth(size, size);
            lineRenderer.SetVertexCount(5);
            lineRenderer.SetPosition(0, pos0);
            lineRenderer.SetPosition(1, Vector3.Lerp(pos0, pos1, 1.0f/4.0f));
            lineRenderer.SetPosition(2, Vector3.Lerp(pos0, pos1, 1.0f/2.0f));
            lineRenderer.SetPosition(3, Vector3.Lerp(pos0, pos1, 3.0f/4.0f));
            lineRenderer.SetPosition(4, pos1);
            lineRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            lineRenderer.receiveShadows = false;
            if (material == null)
            {
                lineRenderer.material = ResourceList.getInstance().Materials.LinkLines;
                var block = new MaterialPropertyBlock();
                block.SetColor(ShaderProperty.MainColor, GuiStyles.UiColorSelection);
                lineRenderer.SetPropertyBlock(block);
            }
            else
            {
                lineRenderer.material = material;
            }
            lineRenderer.name = "SelectionLine";
            lineRenderer.useWorldSpace = true;
            return gameObject;
        }

        /// <summary>
        /// Reads the whole screen into a texture, scales it to the given height while keeping the
        /// screen aspect, encodes it as JPEG at quality 90 and destroys the texture, returning only
        /// the bytes. Multiplying before the integer division means 1920×1080 at height 270 gives
        /// width 270·1920/1080 = 480.
        /// </summary>
        public static byte[] captureScreenshot(int height)
        {
            var texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            Util.rescaleTexture(texture, height * Screen.width / Screen.height, height);
            texture.Apply();
            var bytes = texture.EncodeToJPG(90);
            Texture2D.Destroy(texture);
            return bytes;
        }
        /// <summary>
        /// Highlights the first case-insensitive occurrence of word at or after start, extended to
        /// the next separator so suffixes are included: in "Build two domes." the word "dome"
        /// highlights "domes". If that occurrence is not at the start of the message or right after
        /// a separator, the message is returned unchanged and later occurrences are not tried.
        /// </summary>
        public static string highlightWord(string message, string word, string colorHex, int start = 0) {
            var i = message.IndexOf(word, start, StringComparison.CurrentCultureIgnoreCase);
            if (i >= 0) {
                if (i == 0 || Array.IndexOf<char>(Separators, message[i - 1]) != -1) {
                    var end = message.IndexOfAny(Separators, i + word.Length);
                    if (end == -1) {
                        end = message.Length;
                    }
                    return highlightText(message, i, end, colorHex);
                }
            }
            return message;
        }
        /// <summary>
        /// Highlights every run of consecutive textTokens whose tokens begin, case-insensitively,
        /// with the tokens of word, after plural endings are cut from word tokens of four or more
        /// letters. "Solar Panels" thus matches both "solar panel" and "Solar Panels". Returns true
        /// when any run matched, even if that run was then not found in text.
        /// </summary>
        public static bool smartHighlight(ref string text, string[] textTokens, string word) {
            var wordTokens = word.Split(Separators);
            var quotedWords = new List<string>();
            for (int i = 0; i < wordTokens.Length; i++) {
                for (int j = 0; j < PluralEndings.Length; j++) {
                    if (wordTokens[i].Length >= 4 && wordTokens[i].EndsWith(PluralEndings[j])) {
                        wordTokens[i] = wordTokens[i].Substring(0, wordTokens[i].Length - PluralEndings[j].Length);
                    }
                }
            }
            for (int i = 0; i < textTokens.Length; i++) {
                var match = true;
                var quotedWord = string.Empty;
                for (int j = 0; j < wordTokens.Length; j++) {
                    if (i + j >= textTokens.Length) {
                        match = false;
                        break;
                    }
                    var textToken = textTokens[i + j];
                    if (!textToken.StartsWith(wordTokens[j], StringComparison.CurrentCultureIgnoreCase)) {
                        match = false;
                        break;
                    }
                    // Matched tokens are joined with single spaces, so a run is found in text only
                    // where its words are separated by exactly one space.
                    quotedWord = quotedWord + textToken + " ";
                }
                if (match) {
                    quotedWords.Add(quotedWord.Trim());
                }
            }
            var filtered = 0;
            for (int i = 0; i < quotedWords.Count; i++) {
                var quote = quotedWords[i];
                // Runs are searched in order, each starting just past the previous highlight; a
                // run that is not found in text is only logged.
                var index = text.IndexOf(quote, filtered);
                if (index >= 0) {
                    var endIndex = index + quote.Length;
                    text = Util.highlightText(text, index, endIndex, GuiStyles.UiColorMainHex);
                    // Moves the search start past the old span end by one character plus the fixed
                    // markup length; the inserted colour string is not counted.
                    filtered = endIndex + 1 + Util.HighlightStride;
                } else {
                    Debug.LogWarning("Could not find match: '" + quotedWords[i] + "'");
                }
            }
            return quotedWords.Count > 0;
        }
        /// <summary>
        /// Inserts an underscore before every character, except the first, that changes when
        /// lowercased: "maxPowerLevel" becomes "max_power_level" and "ABC" becomes "a_b_c".
        /// </summary>
        public static string camelCaseToLowercase(string camelCase) {
            var builder = new StringBuilder();
            var first = true;
            foreach (var c in camelCase) {
                if (!first) {
                    var lower = char.ToLower(c);
                    if (c != lower) {
                        builder.Append('_');
                    }
                }
                builder.Append(char.ToLower(c));
                first = false;
            }
            return builder.ToString();
        }

        /// <summary>
        /// Wraps every exact, case-sensitive occurrence of subtext.
        /// </summary>
        public static string highlightText(string text, string subtext, string colorHex) {
            return text.Replace(subtext, HighlightPrefix1 + colorHex + HighlightPrefix2 + subtext + HighlightSuffix);
        }
        /// <summary>
        /// endIndex is exclusive: "abcdef" with 1 and 3 wraps "bc".
        /// </summary>
        public static string highlightText(string text, int startIndex, int endIndex, string colorHex) {
            var length = endIndex - startIndex;
            return text.Substring(0, startIndex) + HighlightPrefix1 + colorHex + HighlightPrefix2 + text.Substring(startIndex, length) + HighlightSuffix + text.Substring(endIndex);
        }
        public static string highlightText(string text, string subtext) {
            return highlightText(text, subtext, GuiStyles.UiColorMainHex);
        }
        public static string highlightText(string text, int startIndex, int endIndex) {
            return highlightText(text, startIndex, endIndex, GuiStyles.UiColorMainHex);
        }
        /// <summary>
        /// Alpha is dropped: (255, 128, 0) gives "#FF8000".
        /// </summary>
        public static string colorToHex(Color32 c)
        {
            return string.Format("#{0}{1}{2}", c.r.ToString("X2"), c.g.ToString("X2"), c.b.ToString("X2"));
        }
        /// <summary>
        /// Plus and Minus get their symbols and Delete gets a localized name; every other key uses
        /// its enum name.
        /// </summary>
        public static string keycodeToString(KeyCode keycode) {
            switch (keycode) {
                case KeyCode.Plus:
                    return "+";
                case KeyCode.Minus:
                    return "-";
                case KeyCode.Delete:
                    return StringList.get("keycode_delete");
            }
            return keycode.ToString();
        }
        /// <summary>
        /// Negative latitude reads as south and negative longitude as west, while zero counts as
        /// north or east. Only the absolute degree value is printed.
        /// </summary>
        public static string getLocationString(int latitude, int longitude) {
            var latitudeString = (latitude < 0 ? StringList.get("south") : StringList.get("north")) + " " + Mathf.Abs(latitude) + StringList.get("degrees");
            var longitudeString = (longitude < 0 ? StringList.get("west") : StringList.get("east")) + " " + Mathf.Abs(longitude) + StringList.get("degrees");
            return latitudeString + " " + longitudeString;
        }
        /// <summary>
        /// The temp file sits in the same folder as path.
        /// </summary>
        public static string getTempSavePath(string path)
        {
            var folder = System.IO.Path.GetDirectoryName(path);
            return folder + "/temp.sav";
        }

        /// <summary>
        /// Uses the same markup as highlightText with the main UI colour, applied to the whole
        /// text.
        /// </summary>
        public static string buildHighlighted(string text)
        {
            return HighlightPrefix1 + GuiStyles.UiColorMainHex + HighlightPrefix2 + text + HighlightSuffix;
        }
    }
}
