/*
 * An NGUI sprite that draws a nine-slice grid whose middle band is sized from the widget's width
 * and height rather than from fixed border widths. OnFill turns the atlas sprite's rectangle and
 * borders into outer and inner texture coordinates and stores them in the two UV fields. For the
 * Sliced type only, it then hands off to SlicedFill, which writes one quad per grid cell into the
 * shared vertex, UV and colour lists.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/NGUI Unity2D Sprite")]
[ExecuteInEditMode]
public class InverseSlicedSprite : UISprite
{
	/// <summary>
	/// Set by OnFill on every fill and read by SlicedFill, so SlicedFill only sees correct
	/// coordinates after OnFill has refreshed them.
	/// </summary>
	[System.NonSerialized] Rect mInnerUV = new Rect();
	[System.NonSerialized] Rect mOuterUV = new Rect();
	
	/// <summary>
	/// Widget colour with finalAlpha applied, premultiplied when premultipliedAlpha is set, and
	/// with RGB moved from gamma to linear space when the project renders in linear colour.
	/// </summary>
	Color32 drawingColor
	{
		get
		{
			Color colF = color;
			colF.a = finalAlpha;
			if (premultipliedAlpha) colF = NGUITools.ApplyPMA(colF);
			
			if( QualitySettings.activeColorSpace == ColorSpace.Linear)
			{
				colF.r = Mathf.GammaToLinearSpace(colF.r);
				colF.g = Mathf.GammaToLinearSpace(colF.g);
				colF.b = Mathf.GammaToLinearSpace(colF.b);
			}
			return colF;
		}
	}
	
	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Texture tex = mainTexture;
		if (tex == null) return;
		
		if (mSprite == null) mSprite = atlas.GetSprite(spriteName);
		if (mSprite == null) return;
		
		Rect outer = new Rect(mSprite.x, mSprite.y, mSprite.width, mSprite.height);
		Rect inner = new Rect(mSprite.x + mSprite.borderLeft, mSprite.y + mSprite.borderTop, mSprite.width - mSprite.borderLeft - mSprite.borderRight, mSprite.height - mSprite.borderBottom - mSprite.borderTop);
		
		outer = NGUIMath.ConvertToTexCoords(outer, tex.width, tex.height);
		inner = NGUIMath.ConvertToTexCoords(inner, tex.width, tex.height);
		
		mInnerUV = inner;
		mOuterUV = outer;

		int start = verts.size;

		// Any type other than Sliced adds no geometry, yet onPostFill still runs with the
		// unchanged start index.
		switch (type)
		{
		case Type.Sliced:
			SlicedFill(verts, uvs, cols);
			break;
		}

		if (onPostFill != null)
			onPostFill(this, start, verts, uvs, cols);
    }
    
	void SlicedFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Vector4 padding = border * pixelSize;
		// With all four borders zero there is no slice to draw, so nothing is emitted.
		if (padding.x == 0f && padding.y == 0f && padding.z == 0f && padding.w == 0f) return;

		Color32 col = drawingColor;
		Vector4 dr = drawingDimensions;

		mTempPos[0].x = dr.x;
		mTempPos[0].y = dr.y;
		mTempPos[3].x = dr.z;
		mTempPos[3].y = dr.w;
		
		// 水平翻转
		if (mFlip == Flip.Horizontally || mFlip == Flip.Both)
		{
			mTempPos[1].x = mTempPos[0].x + padding.z;
			mTempPos[2].x = mTempPos[3].x - padding.x;

			mTempUVs[3].x = mOuterUV.xMin;
			mTempUVs[2].x = mInnerUV.xMin;
			mTempUVs[1].x = mInnerUV.xMax;
			mTempUVs[0].x = mOuterUV.xMax;
		}
		else
		{
			//customized inverse sliced sprite, the width should vary according to the width parameter
			mTempPos[1].x = mTempPos[0].x + (this.width / 2 - (mSprite.width / 2 - padding.x));
			// Example: width 200, sprite width 100 and padding.z 20 give 200/2 - (100/2 - 20) =
			// 70, so the right column is 70 units wide; both widths are halved with integer
			// division.
			mTempPos[2].x = mTempPos[3].x - (this.width / 2 - (mSprite.width / 2 - padding.z));
			
			mTempUVs[0].x = mOuterUV.xMin;
			mTempUVs[1].x = mInnerUV.xMin;
			mTempUVs[2].x = mInnerUV.xMax;
			mTempUVs[3].x = mOuterUV.xMax;
		}
		
		// 垂直翻转
		if (mFlip == Flip.Vertically || mFlip == Flip.Both)
		{
			mTempPos[1].y = mTempPos[0].y + padding.w;
			mTempPos[2].y = mTempPos[3].y - padding.y;
			
			mTempUVs[3].y = mOuterUV.yMin;
			mTempUVs[2].y = mInnerUV.yMin;
			mTempUVs[1].y = mInnerUV.yMax;
			mTempUVs[0].y = mOuterUV.yMax;
		}
		else
		{
			//customized inverse sliced sprite, the height should vary according to the height parameter
			mTempPos[1].y = mTempPos[0].y + (this.height / 2 - (mSprite.height / 2 - padding.y));
			mTempPos[2].y = mTempPos[3].y - (this.height / 2 - (mSprite.height / 2 - padding.w));

			mTempUVs[0].y = mOuterUV.yMin;
			mTempUVs[1].y = mInnerUV.yMin;
			mTempUVs[2].y = mInnerUV.yMax;
			mTempUVs[3].y = mOuterUV.yMax;
		}

		for (int x = 0; x < 3; ++x)
		{
			int x2 = x + 1;
			
			for (int y = 0; y < 3; ++y)
			{
				// Skipping the centre cell leaves eight quads instead of nine.
				if (centerType == AdvancedType.Invisible && x == 1 && y == 1) continue;
				
				int y2 = y + 1;
				
				verts.Add( new Vector3(mTempPos[x].x, mTempPos[y].y) );
				verts.Add( new Vector3(mTempPos[x].x, mTempPos[y2].y) );
				verts.Add( new Vector3(mTempPos[x2].x, mTempPos[y2].y) );
				verts.Add( new Vector3(mTempPos[x2].x, mTempPos[y].y) );
				
				uvs.Add( new Vector2(mTempUVs[x].x, mTempUVs[y].y) );
				uvs.Add( new Vector2(mTempUVs[x].x, mTempUVs[y2].y) );
				uvs.Add( new Vector2(mTempUVs[x2].x, mTempUVs[y2].y) );
				uvs.Add( new Vector2(mTempUVs[x2].x, mTempUVs[y].y) );
				
				cols.Add(col);
				cols.Add(col);
				cols.Add(col);
				cols.Add(col);
			}
		}
	}
}
