/*
 * Tests widget geometry and layout. The Sprite helper builds an atlas with a 100×100 texture and
 * one 30×30 sprite with 10-pixel borders, drawn at 60×60 with half alpha. Fill runs OnFill into
 * fresh lists. The other tests check that WrapVerticalGrid recycles rows as the panel clips, that
 * ScalableDialogItem sizes itself to its text, and that ScreenAdapter trims a tall screen.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WidgetTests
{
    static InverseSlicedSprite Sprite(bool withTexture = true)
    {
        GameObject go = new GameObject("Sprite");
        UIAtlas atlas = go.AddComponent<UIAtlas>();
        // Passing false leaves the atlas without a texture, and OnFill then emits no vertices.
        atlas.texture = withTexture ? new Texture { width = 100, height = 100 } : null;
        // With premultiplied alpha, the vertex colour's rgb is multiplied by its alpha.
        atlas.premultipliedAlpha = true;
        atlas.spriteList.Add(new UISpriteData { name = "frame", width = 30, height = 30, borderLeft = 10, borderRight = 10, borderTop = 10, borderBottom = 10 });
        InverseSlicedSprite sprite = go.AddComponent<InverseSlicedSprite>();
        sprite.atlas = atlas;
        sprite.spriteName = "frame";
        sprite.type = UISprite.Type.Sliced;
        sprite.width = 60;
        sprite.height = 60;
        sprite.color = new Color(1f, 0.5f, 0.5f, 0.5f);
        return sprite;
    }

    /// <summary>
    /// Each call starts with new lists, unlike a direct OnFill call on existing lists, which
    /// appends.
    /// </summary>
    static BetterList<Vector3> Fill(InverseSlicedSprite sprite, out BetterList<Vector2> uvs, out BetterList<Color32> cols)
    {
        BetterList<Vector3> verts = new BetterList<Vector3>();
        uvs = new BetterList<Vector2>();
        cols = new BetterList<Color32>();
        sprite.OnFill(verts, uvs, cols);
        return verts;
    }

    [Fact]
    public void InverseSlicedSpriteFillsNineQuads()
    {
        using (new Harness())
        {
            InverseSlicedSprite sprite = Sprite();
            int postFillStart = -1;
            sprite.onPostFill = (w, start, v, u, c) => postFillStart = start;
            BetterList<Vector2> uvs;
            BetterList<Color32> cols;
            BetterList<Vector3> verts = Fill(sprite, out uvs, out cols);
            // Nine quads of four vertices each give 36, and the first fill starts at index 0.
            Assert.Equal(36, verts.size);
            Assert.Equal(0, postFillStart);
            // The first quad: the outer corner to the inner slice, which the widget's size moves.
            Assert.Equal(new[] { new Vector3(-30, -30), new Vector3(-30, -5), new Vector3(-5, -5), new Vector3(-5, -30) }, new[] { verts[0], verts[1], verts[2], verts[3] });
            Assert.Equal(new Vector3(30, 30), verts[34]);
            // UVs are pixel positions over the 100-pixel texture: the 30-pixel sprite spans 0.7 to
            // 1 vertically, and the 10-pixel border adds 0.1, so the inner corner is (0.1, 0.8).
            Assert.Equal(new Vector2(0f, 0.7f), uvs[0]);
            Assert.Equal(0.1f, uvs[2].x, 4);
            Assert.Equal(0.8f, uvs[2].y, 4);
            // (1, 0.5, 0.5) times alpha 0.5 gives (0.5, 0.25, 0.25), which is 128, 64, 64, with
            // alpha 128.
            Assert.Equal(new Color32(128, 64, 64, 128), cols[0]);
            // Filling into the same lists appends, so onPostFill receives 36 as its start.
            sprite.OnFill(verts, uvs, cols);
            Assert.Equal(36, postFillStart);

            // In linear space, the premultiplied 0.5 and 0.25 are converted from gamma to 55 and
            // 13, while alpha stays 128. The static setting is restored right after the fill.
            QualitySettings.activeColorSpace = ColorSpace.Linear;
            // An invisible centre drops the middle quad, leaving eight quads, or 32 vertices.
            sprite.centerType = UISprite.AdvancedType.Invisible;
            // Flipping both ways mirrors the UVs, so the first vertex samples (0.3, 1) instead of
            // (0, 0.7).
            sprite.mFlip = UISprite.Flip.Both;
            verts = Fill(sprite, out uvs, out cols);
            QualitySettings.activeColorSpace = ColorSpace.Gamma;
            Assert.Equal(32, verts.size);
            Assert.Equal(new Vector3(-20, -20), verts[2]);
            Assert.Equal(0.3f, uvs[0].x, 4);
            Assert.Equal(1f, uvs[0].y, 4);
            Assert.Equal(new Color32(55, 13, 13, 128), cols[0]);

            // Unequal top and bottom borders: each strip is sized from its own border.
            sprite.mFlip = UISprite.Flip.Nothing;
            sprite.atlas.spriteList[0].borderBottom = 6;
            verts = Fill(sprite, out uvs, out cols);
            Assert.Equal(new Vector3(-30, -9), verts[1]);
            Assert.Equal(new Vector3(-30, 5), verts[8]);
        }
    }

    [Fact]
    public void InverseSlicedSpriteDrawsNothingWithoutTextureSpriteOrBorder()
    {
        using (new Harness())
        {
            BetterList<Vector2> uvs;
            BetterList<Color32> cols;
            Assert.Equal(0, Fill(Sprite(false), out uvs, out cols).size);
            InverseSlicedSprite sprite = Sprite();
            sprite.spriteName = "missing";
            Assert.Equal(0, Fill(sprite, out uvs, out cols).size);
            sprite = Sprite();
            // The chained assignment zeroes all four borders, and a sprite with no border draws
            // nothing.
            sprite.atlas.spriteList[0].borderLeft = sprite.atlas.spriteList[0].borderRight = sprite.atlas.spriteList[0].borderTop = sprite.atlas.spriteList[0].borderBottom = 0;
            Assert.Equal(0, Fill(sprite, out uvs, out cols).size);
        }
    }

    [Fact]
    public void WrapVerticalGridRecyclesRows()
    {
        using (new Harness())
        {
            GameObject panel = new GameObject("Panel");
            // A 480-unit view shows four 120-unit rows.
            panel.AddComponent<UIPanel>().viewSize = new Vector2(480, 480);
            UIScrollView scroll = panel.AddComponent<UIScrollView>();
            GameObject gridObject = new GameObject("Grid");
            gridObject.transform.parent = panel.transform;
            for (int i = 0; i < 12; i++) new GameObject("Item" + i).transform.parent = gridObject.transform;
            WrapVerticalGrid grid = gridObject.AddComponent<WrapVerticalGrid>();
            grid.NeedRow = 3;
            grid.MaxRow = 9;
            List<string> updates = new List<string>();
            grid.onUpdateItem = (go, wrapIndex, realIndex) => updates.Add(go.name + ":" + realIndex);
            PlayerLoop.RunFrame();
            // Twelve children in three rows means four per row, so child 9 sits in row 2, column
            // 1: x 120, y −240.
            Assert.Equal(new Vector3(120, -240, 0), gridObject.transform.GetChild(9).localPosition);

            // At the top of the data the last row stays, and the view is held in the panel.
            panel.GetComponent<UIPanel>().onClipMove(panel.GetComponent<UIPanel>());
            // Nothing is recycled at the top, so no item is updated.
            Assert.Empty(updates);
            Assert.True(scroll.restrictWithinPanel);

            // Scrolled down two rows: the first row moves to the bottom as data row 3.
            gridObject.transform.localPosition = new Vector3(0, 240, 0);
            panel.GetComponent<UIPanel>().onClipMove(panel.GetComponent<UIPanel>());
            Assert.Equal(new[] { "Item0:12", "Item1:13", "Item2:14", "Item3:15" }, updates);
            Assert.Equal(-360f, gridObject.transform.GetChild(0).localPosition.y);
            // Restriction to the panel is turned off once the view is away from the top of the
            // data.
            Assert.False(scroll.restrictWithinPanel);

            updates.Clear();
            // A forced update reports each of the twelve children once. Item 4 is still in row 1,
            // so it stays on data index 4.
            grid.ForceUpdateItems();
            Assert.Equal(12, updates.Count);
            Assert.Equal("Item4:4", updates[4]);
        }
    }

    [Fact]
    public void ScalableDialogItemFitsItsText()
    {
        using (new Harness())
        {
            GameObject go = new GameObject("Dialog");
            ScalableDialogItem item = go.AddComponent<ScalableDialogItem>();
            item.BG = go.AddComponent<UISprite>();
            item.Text = go.AddComponent<UILabel>();
            item.Arrow = new GameObject("Arrow").transform;
            item.SetText("ab");
            // For "ab", the background is 60×40, and the arrow sits at minus half the height.
            Assert.Equal(60, item.BG.width);
            Assert.Equal(40, item.BG.height);
            Assert.Equal(-20f, item.Arrow.localPosition.y);
            item.SetText("abcdefghijkl");
            // Longer text stops at width 120. The background grows to 130 by 60, and the arrow
            // again sits at minus half the height.
            Assert.Equal(120, item.Text.width);
            Assert.Equal(130, item.BG.width);
            Assert.Equal(60, item.BG.height);
            Assert.Equal(-30f, item.Arrow.localPosition.y);
        }
    }

    [Fact]
    public void ScreenAdapterTrimsTallScreens()
    {
        // Screen size is static, so each call reads the width and height set just before it.
        Screen.width = 1000;
        Screen.height = 2000;
        Rect tall = ScreenAdapter.GetSafeArea();
        Screen.width = 1080;
        Screen.height = 1920;
        Rect plain = ScreenAdapter.GetSafeArea();
        // The 1000×2000 screen gets a 9:16 rect, 1008×1792. Its 208 trimmed rows are split evenly,
        // so y is 104. A 1080×1920 screen is already 9:16 and keeps the whole area.
        Assert.Equal(new Rect(0, 104, 1008, 1792), tall);
        Assert.Equal(new Rect(0, 0, 1080, 1920), plain);
    }
}
