// Stand-in for NGUI, the renderer (not NGUI itself): the widget, sprite, label, panel, scroll view
// and event members that the project calls. A label prints its text when it changes: that is the screen.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols);

    public OnPostFillCallback onPostFill;
    public int width = 100;
    public int height = 100;
    public Color color = new Color(1f, 1f, 1f, 1f);

    /// <summary>
    /// Gives only the widget's own alpha, whereas NGUI's finalAlpha also multiplies in the alpha of
    /// the panel the widget sits in.
    /// </summary>
    public float finalAlpha { get { return color.a; } }

    /// <summary>The widget's rectangle around its centre: left, bottom, right, top.</summary>
    public Vector4 drawingDimensions
    {
        // Always centred here; in NGUI this rectangle follows the widget's pivot.
        get { return new Vector4(-width * 0.5f, -height * 0.5f, width * 0.5f, height * 0.5f); }
    }

    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }
}

public class UISpriteData
{
    public string name;
    public int x, y, width, height;
    public int borderLeft, borderRight, borderTop, borderBottom;
}

public class UIAtlas : MonoBehaviour
{
    public Texture texture;
    public float pixelSize = 1f;
    public bool premultipliedAlpha;
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name) { return spriteList.Find(s => s.name == name); }
}

public class UISprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum Flip { Nothing, Horizontally, Vertically, Both }
    public enum AdvancedType { Invisible, Sliced, Tiled }

    protected static Vector2[] mTempPos = new Vector2[4];
    protected static Vector2[] mTempUVs = new Vector2[4];

    [NonSerialized] protected UISpriteData mSprite;
    public UIAtlas atlas;
    public string spriteName;
    public Type type = Type.Simple;
    public Flip mFlip = Flip.Nothing;
    public AdvancedType centerType = AdvancedType.Sliced;
    public float fillAmount = 1f;

    public Texture mainTexture { get { return atlas == null ? null : atlas.texture; } }
    public float pixelSize { get { return atlas == null ? 1f : atlas.pixelSize; } }
    public bool premultipliedAlpha { get { return atlas != null && atlas.premultipliedAlpha; } }

    /// <summary>The sprite's borders: left, bottom, right, top.</summary>
    public Vector4 border
    {
        get
        {
            UISpriteData sp = mSprite ?? (atlas == null ? null : atlas.GetSprite(spriteName));
            return sp == null ? new Vector4() : new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop);
        }
    }
}

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    string mText = string.Empty;
    public Overflow overflowMethod = Overflow.ShrinkContent;
    public int fontSize = 20;

    public string text
    {
        get { return mText; }
        set
        {
            if (mText == value) return;
            mText = value ?? string.Empty;
            // Prints the text instead of rebuilding the label's geometry as NGUI does, and an
            // inactive label changes silently.
            if (gameObject.activeInHierarchy) Console.WriteLine("[Screen] " + name + ": " + mText);
        }
    }

    /// <summary>A character is fontSize wide and a line fontSize high; ResizeHeight wraps at width.</summary>
    public Vector2 localSize
    {
        // Every character is measured as a fontSize square, not by the font's glyphs as in NGUI:
        // ResizeFreely with "abc\nde" at fontSize 20 gives 60 by 40.
        get
        {
            if (overflowMethod != Overflow.ResizeFreely && overflowMethod != Overflow.ResizeHeight) return new Vector2(width, height);
            int perLine = overflowMethod == Overflow.ResizeHeight ? Math.Max(1, width / fontSize) : int.MaxValue;
            int lines = 0, longest = 0;
            foreach (string line in mText.Split('\n'))
            {
                lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
                longest = Math.Max(longest, Math.Min(line.Length, perLine));
            }
            return new Vector2(overflowMethod == Overflow.ResizeHeight ? width : longest * fontSize, lines * fontSize);
        }
    }
}

public class UIPanel : MonoBehaviour
{
    public delegate void OnClippingMoved(UIPanel panel);

    public OnClippingMoved onClipMove;
    public Vector2 viewSize = new Vector2(480f, 800f);

    public Vector2 GetViewSize() { return viewSize; }

    /// <summary>Bottom-left, top-left, top-right, bottom-right of the view around the panel's position.</summary>
    public Vector3[] worldCorners
    {
        // NGUI's corners follow the panel's clipping region and scale; here they are a fixed
        // viewSize around the position.
        get
        {
            Vector3 p = transform.position;
            float hx = viewSize.x * 0.5f, hy = viewSize.y * 0.5f;
            return new[] { new Vector3(p.x - hx, p.y - hy), new Vector3(p.x - hx, p.y + hy), new Vector3(p.x + hx, p.y + hy), new Vector3(p.x + hx, p.y - hy) };
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public bool restrictWithinPanel = true;
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
    }
}

public static class NGUITools
{
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T found = t.GetComponent<T>();
            if (found != null) return found;
        }
        return null;
    }

    public static Color ApplyPMA(Color c)
    {
        return new Color(c.r * c.a, c.g * c.a, c.b * c.a, c.a);
    }
}

public static class NGUIMath
{
    /// <summary>Pixels to UVs, with the texture's origin at the bottom left.</summary>
    public static Rect ConvertToTexCoords(Rect rect, int width, int height)
    {
        return new Rect(rect.x / width, 1f - (rect.y + rect.height) / height, rect.width / width, rect.height / height);
    }
}

public class BetterList<T>
{
    public T[] buffer = new T[0];
    public int size;

    public T this[int i] { get { return buffer[i]; } }

    public void Add(T item)
    {
        if (size == buffer.Length) Array.Resize(ref buffer, Math.Max(8, size * 2));
        buffer[size++] = item;
    }
}
