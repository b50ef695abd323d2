/*
 * Builds nine-slice geometry in which the four side strips, when tileSides is set, and the center,
 * whenever it is filled, are covered with repeated copies of the sprite's inner region instead of
 * one stretched quad. The tileSides setting is kept in a serialized field, and changing it marks
 * the widget as changed. OnFill first finds four x and four y breakpoints in local space, where
 * the widget spans 0 to 1 across and 0 to -1 down. It also finds the matching UV breakpoints, then
 * walks the 3x3 grid of cells. Each quad appends four vertices, four UVs and four colours to the
 * parallel lists.
 */
using UnityEngine;

/// <summary>
/// Sliced Sprite is an alternative to the UISprite that slices the contents,
/// making it possible to resize it without distorting the edges.
/// The sides and the center can optionally be tiled instead of stretched.
/// </summary>

[AddComponentMenu("NGUI/UI/Sprite (Custom Sliced)")]
[ExecuteInEditMode]
public class UICustomSlicedSprite : UISlicedSprite
{
    /// <summary>
    /// Backing store for tileSides; it is serialized with the component but hidden from the
    /// inspector.
    /// </summary>
    [HideInInspector][SerializeField] private bool mbTileSides;

    public bool tileSides
    {
        get
        {
            return mbTileSides;
        }
        set
        {
            // The widget is only marked as changed when the value differs, so assigning the same
            // value costs nothing.
            if (mbTileSides != value)
            {
                mbTileSides = value;
                MarkAsChanged();
            }
        }
    }

    /// <summary>
    /// Fills the sliced geometry, tiling the sides and the center where requested.
    /// </summary>

    override public void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        // Breakpoints along each axis: v[i].x are the column edges and v[i].y the row edges. The
        // same index pairs them with u[i].
        Vector2[] v = new Vector2[4];
        Vector2[] u = new Vector2[4];

        // No slicing
        if (mOuterUV == mInnerUV)
        {
            // Equal outer and inner rects mean there is no border to slice, so the plain sliced
            // fill is used.
            base.OnFill(verts, uvs, cols);
            return;
        }

        // Sliced sprite
        // http://en.wikipedia.org/wiki/9-slice_scaling
        Texture tex = mainTexture;

        // The defaults span the whole widget as one unit square; only the zero-UV path with no
        // texture keeps them.
        v[0] = Vector2.zero;
        v[1] = Vector2.zero;
        v[2] = new Vector2(1f, -1f);
        v[3] = new Vector2(1f, -1f);

        if (tex != null)
        {
            // The border thicknesses are UV distances between the outer and inner rects,
            // multiplied by the atlas pixel size. Bottom and top come from the yMax and yMin
            // edges, and their signs feed straight into the negative-y layout below.
            float px = atlas.pixelSize;
            float left = (mInnerUV.xMin - mOuterUV.xMin) * px;
            float right = (mOuterUV.xMax - mInnerUV.xMax) * px;
            float bottom = (mInnerUV.yMax - mOuterUV.yMax) * px;
            float top = (mOuterUV.yMin - mInnerUV.yMin) * px;

            Vector3 ls = cachedTransform.localScale;
            ls.x = Mathf.Max(0f, ls.x);
            ls.y = Mathf.Max(0f, ls.y);

            // The UV borders become fractions of the widget size. With 16 texels on a 256-wide
            // texture, UV 0.0625, px 1 and a scale of 64, borderLeft.x = 0.0625 / (64/256) = 0.25
            // of the width.
            Vector2 pixelSize = new Vector2(ls.x / tex.width, ls.y / tex.height);
            // borderLeft carries the left border in x and the bottom border in y; borderRight
            // carries the right border in x and the top border in y.
            Vector2 borderLeft = new Vector2(left / pixelSize.x, bottom / pixelSize.y);
            Vector2 borderRight = new Vector2(right / pixelSize.x, top / pixelSize.y);

            Pivot pv = pivot;

            // With right pivots, overflow grows leftward so the right edge stays at 1. For borders
            // 0.6 + 0.6: v0 = -0.2, v1 = 0.4, v2 = 0.4 (the center collapses) and v3 = 1.0.
            if (pv == Pivot.Right || pv == Pivot.TopRight || pv == Pivot.BottomRight)
            {
                v[0].x = Mathf.Min(0, 1f - (borderRight.x + borderLeft.x));
                v[1].x = v[0].x + borderLeft.x;
                v[2].x = v[0].x + Mathf.Max(borderLeft.x, 1f - borderRight.x);
                v[3].x = v[0].x + Mathf.Max(borderLeft.x + borderRight.x, 1f);
            }
            else
            {
                // Other pivots stay anchored at 0. If the borders overlap, the center width
                // becomes zero and v[3].x grows past 1.
                v[1].x = borderLeft.x;
                v[2].x = Mathf.Max(borderLeft.x, 1f - borderRight.x);
                v[3].x = Mathf.Max(borderLeft.x + borderRight.x, 1f);
            }

            // Mirrors the x logic on the downward axis. v[0].y turns positive only when the summed
            // y borders are below -1, and v[3].y then lands exactly at -1.
            if (pv == Pivot.Bottom || pv == Pivot.BottomLeft || pv == Pivot.BottomRight)
            {
                v[0].y = Mathf.Max(0, -1f - (borderRight.y + borderLeft.y));
                v[1].y = v[0].y + borderLeft.y;
                v[2].y = v[0].y + Mathf.Min(borderLeft.y, -1f - borderRight.y);
                v[3].y = v[0].y + Mathf.Min(borderLeft.y + borderRight.y, -1f);
            }
            else
            {
                v[1].y = borderLeft.y;
                v[2].y = Mathf.Min(borderLeft.y, -1f - borderRight.y);
                v[3].y = Mathf.Min(borderLeft.y + borderRight.y, -1f);
            }

            // UV breakpoints run from the outer corner, through the inner rect, to the opposite
            // outer corner, so u[i].x and u[i].y line up with v[i].x and v[i].y.
            u[0] = new Vector2(mOuterUV.xMin, mOuterUV.yMax);
            u[1] = new Vector2(mInnerUV.xMin, mInnerUV.yMax);
            u[2] = new Vector2(mInnerUV.xMax, mInnerUV.yMin);
            u[3] = new Vector2(mOuterUV.xMax, mOuterUV.yMin);
        }
        else
        {
            // Without a texture, every UV collapses to the origin while the unit-square layout is
            // kept.
            for (int i = 0; i < 4; ++i)
            {
                u[i] = Vector2.zero;
            }
        }

        // Atlases with premultiplied alpha need the colour premultiplied too, or blending would be
        // wrong.
        Color32 col = (atlas.premultipliedAlpha) ? NGUITools.ApplyPMA(color) : color;

        // Cell (x, y) spans breakpoints x to x+1 horizontally and y to y+1 vertically.
        for (int x = 0; x < 3; ++x)
        {
            int x2 = x + 1;

            for (int y = 0; y < 3; ++y)
            {
                // When the center is not filled, its cell emits nothing at all.
                if (!fillCenter && x == 1 && y == 1) continue;

                int y2 = y + 1;

                // This matches the four edge-middle cells: x == 1 cells are tiled horizontally and
                // y == 1 cells vertically, while corners always fall through to one stretched
                // quad.
                if ((x == 1 && y != 1) || (y == 1 && x != 1))
                {
                    if (mbTileSides)
                    {
                        int count = 0;
                        float borderSize = 0;
                        float borderWidth = 0;
                        float borderHeight = 0;

                        // Filling out the side, so see if we should horizontally or vertically stack the textures
                        if (x == 1)
                        {
                            // borderWidth is the cell length along the tiling axis. Despite its
                            // name, borderHeight holds the tile count: the cell length in scaled
                            // units divided by the inner sprite size. With a length of 0.5, a
                            // scale of 200 and an inner width of 40, that is 100/40 = 2.5 tiles.
                            borderWidth = (Mathf.Abs(v[x].x - v[x2].x));
                            float scaledWidth = this.transform.localScale.x * borderWidth;
                            borderHeight = scaledWidth / mSprite.inner.width;
                        }
                        else
                        {
                            // Vertical strips divide by the inner height, and like the horizontal
                            // case they read the unclamped transform scale.
                            borderWidth = (Mathf.Abs(v[y].y - v[y2].y));
                            float scaledHeight = this.transform.localScale.y * borderWidth;
                            borderHeight = scaledHeight / mSprite.inner.height;
                        }

                        // Rounding up gives one extra quad for any fraction. borderSize is the
                        // local length of one full tile: 2.5 tiles give 3 quads of 0.2 each.
                        count = Mathf.CeilToInt(borderHeight);
                        borderSize = borderWidth / borderHeight;
                        for (int i = 0; i < count; i++)
                        {
                            // Only the final slot of a fractional count takes this branch. With
                            // 2.5, FloorToInt gives 2, so i = 2 gets a remainder of 0.5. A whole
                            // count such as 2.0 never enters it, and a count of zero emits no
                            // quads.
                            if (Mathf.FloorToInt(borderHeight) < (i + 1))
                            {
                                // Shortening the quad and its UV span by the same fraction crops
                                // the last tile instead of squashing it.
                                float remainder = borderHeight - i;
                                // This is a non-whole amount so it needs special scaling
                                if (x == 1)
                                {
                                    // Horizontal strips crop the UV width from the inner left
                                    // edge.
                                    float textureAmount = (Mathf.Abs(u[x].x - u[x2].x) * remainder);
                                    verts.Add(new Vector3((v[x].x + (i * borderSize + remainder * borderSize)), v[y].y, 0f));
                                    verts.Add(new Vector3((v[x].x + (i * borderSize + remainder * borderSize)), v[y2].y, 0f));
                                    verts.Add(new Vector3(v[x].x + i * borderSize, v[y2].y, 0f));
                                    verts.Add(new Vector3(v[x].x + i * borderSize, v[y].y, 0f));

                                    uvs.Add(new Vector2(u[x].x + textureAmount, u[y].y));
                                    uvs.Add(new Vector2(u[x].x + textureAmount, u[y2].y));
                                    uvs.Add(new Vector2(u[x].x, u[y2].y));
                                    uvs.Add(new Vector2(u[x].x, u[y].y));
                                }
                                else
                                {
                                    // Vertical tiles advance downward by subtracting from v[y].y,
                                    // and their UVs are cropped by subtracting from u[y].y.
                                    float textureAmount = (Mathf.Abs(u[y].y - u[y2].y) * remainder);
                                    verts.Add(new Vector3(v[x2].x, (v[y].y - (i * borderSize)), 0f));
                                    verts.Add(new Vector3(v[x2].x, (v[y].y - (i * borderSize + remainder * borderSize)), 0f));
                                    verts.Add(new Vector3(v[x].x, (v[y].y - (i * borderSize + remainder * borderSize)), 0f));
                                    verts.Add(new Vector3(v[x].x, (v[y].y - (i * borderSize)), 0f));

                                    uvs.Add(new Vector2(u[x2].x, u[y].y));
                                    uvs.Add(new Vector2(u[x2].x, u[y].y - textureAmount));
                                    uvs.Add(new Vector2(u[x].x, u[y].y - textureAmount));
                                    uvs.Add(new Vector2(u[x].x, u[y].y));
                                }
                            }
                            else
                            {
                                // Full tiles repeat the cell's complete UV range, in the same
                                // corner order as the stretched quad.
                                if (x == 1)
                                {
                                    verts.Add(new Vector3(v[x].x + (i + 1) * borderSize, v[y].y, 0f));
                                    verts.Add(new Vector3(v[x].x + (i + 1) * borderSize, v[y2].y, 0f));
                                    verts.Add(new Vector3(v[x].x + i * borderSize, v[y2].y, 0f));
                                    verts.Add(new Vector3(v[x].x + i * borderSize, v[y].y, 0f));
                                }
                                else
                                {
                                    verts.Add(new Vector3(v[x2].x, (v[y].y - (i * borderSize)), 0f));
                                    verts.Add(new Vector3(v[x2].x, (v[y].y - ((i + 1) * borderSize)), 0f));
                                    verts.Add(new Vector3(v[x].x, (v[y].y - ((i + 1) * borderSize)), 0f));
                                    verts.Add(new Vector3(v[x].x, (v[y].y - (i * borderSize)), 0f));
                                }

                                uvs.Add(new Vector2(u[x2].x, u[y].y));
                                uvs.Add(new Vector2(u[x2].x, u[y2].y));
                                uvs.Add(new Vector2(u[x].x, u[y2].y));
                                uvs.Add(new Vector2(u[x].x, u[y].y));
                            }

                            // One colour per vertex keeps the colour list in step with verts and
                            // uvs.
                            cols.Add(col);
                            cols.Add(col);
                            cols.Add(col);
                            cols.Add(col);
                        }
                        // The strip is fully tiled, so the stretched quad below is skipped.
                        continue;
                    }
                }
                else if (fillCenter && x == 1 && y == 1)
                {
                    // Tile the center
                    float borderWidth = Mathf.Abs(v[x].x - v[x2].x);
                    // The center is tiled on both axes independently; it depends only on
                    // fillCenter, not on tileSides.
                    float borderHeight = Mathf.Abs(v[y].y - v[y2].y);

                    float scaledWidth = this.transform.localScale.x * borderWidth;
                    float scaledHeight = this.transform.localScale.y * borderHeight;

                    float insertTexscaledWidth = scaledWidth / mSprite.inner.width;
                    float insertTexscaledHeight = scaledHeight / mSprite.inner.height;

                    // For 2.5 by 1.5 tiles this makes a 3 by 2 grid of quads, with the last column
                    // and the last row partial.
                    int countWidth = Mathf.CeilToInt(insertTexscaledWidth);
                    int countHeight = Mathf.CeilToInt(insertTexscaledHeight);

                    float borderWidthSize = (borderWidth / insertTexscaledWidth);
                    float borderHeightSize = borderHeight / insertTexscaledHeight;

                    for (int width = 0; width < countWidth; width++)
                    {
                        for (int height = 0; height < countHeight; height++)
                        {
                            // A quad is partial if either axis is in its last fractional slot. The
                            // clamp at 1 keeps the other axis full-size: at width 0 of 2.5 in a
                            // partial row, remainderWidth would be 2.5 but becomes 1.
                            if (Mathf.FloorToInt(insertTexscaledWidth) < (width + 1) || Mathf.FloorToInt(insertTexscaledHeight) < (height + 1))
                            {
                                // This is a non-whole amount so it needs special scaling
                                float remainderWidth = insertTexscaledWidth - width;
                                
                                if (remainderWidth > 1f)
                                    remainderWidth = 1f;

                                float remainderHeight = insertTexscaledHeight - height;

                                if (remainderHeight > 1f)
                                    remainderHeight = 1f;

                                // UVs are cropped by the same fractions as the quad, so partial
                                // center tiles show the top-left part of the inner region.
                                float textureAmountWidth = (Mathf.Abs(u[x].x - u[x2].x) * remainderWidth);
                                float textureAmountHeight = (Mathf.Abs(u[y].y - u[y2].y) * remainderHeight);

                                verts.Add(new Vector3((v[x].x + (width * borderWidthSize + remainderWidth * borderWidthSize)), v[y].y - height * borderHeightSize, 0f));
                                verts.Add(new Vector3((v[x].x + (width * borderWidthSize + remainderWidth * borderWidthSize)), v[y].y - (height * borderHeightSize + remainderHeight * borderHeightSize), 0f));
                                verts.Add(new Vector3(v[x].x + width * borderWidthSize, v[y].y - (height * borderHeightSize + remainderHeight * borderHeightSize), 0f));
                                verts.Add(new Vector3(v[x].x + width * borderWidthSize, v[y].y - height * borderHeightSize, 0f));

                                uvs.Add(new Vector2(u[x].x + textureAmountWidth, u[y].y));
                                uvs.Add(new Vector2(u[x].x + textureAmountWidth, u[y].y - textureAmountHeight));
                                uvs.Add(new Vector2(u[x].x, u[y].y - textureAmountHeight));
                                uvs.Add(new Vector2(u[x].x, u[y].y));
                            }
                            else
                            {
                                // Whole tiles step by one tile size on each axis and map the full
                                // inner UV rect.
                                verts.Add(new Vector3(v[x].x + (width + 1) * borderWidthSize, v[y].y - height * borderHeightSize, 0f));
                                verts.Add(new Vector3(v[x].x + (width + 1) * borderWidthSize, v[y].y - (height + 1) * borderHeightSize, 0f));
                                verts.Add(new Vector3(v[x].x + width * borderWidthSize, v[y].y - (height + 1) * borderHeightSize, 0f));
                                verts.Add(new Vector3(v[x].x + width * borderWidthSize, v[y].y - height * borderHeightSize, 0f));

                                uvs.Add(new Vector2(u[x2].x, u[y].y));
                                uvs.Add(new Vector2(u[x2].x, u[y2].y));
                                uvs.Add(new Vector2(u[x].x, u[y2].y));
                                uvs.Add(new Vector2(u[x].x, u[y].y));
                            }

                            // Four colours per center quad, matching its four vertices.
                            cols.Add(col);
                            cols.Add(col);
                            cols.Add(col);
                            cols.Add(col);
                        }
                    }

                    // The center is fully tiled, so the single stretched quad is skipped.
                    continue;
                }

                // Corners, and sides when tileSides is off, become one quad stretched between the
                // breakpoints.
                verts.Add(new Vector3(v[x2].x, v[y].y, 0f));
                verts.Add(new Vector3(v[x2].x, v[y2].y, 0f));
                verts.Add(new Vector3(v[x].x, v[y2].y, 0f));
                verts.Add(new Vector3(v[x].x, v[y].y, 0f));

                // UVs map the whole cell, in the same corner order as the vertices above.
                uvs.Add(new Vector2(u[x2].x, u[y].y));
                uvs.Add(new Vector2(u[x2].x, u[y2].y));
                uvs.Add(new Vector2(u[x].x, u[y2].y));
                uvs.Add(new Vector2(u[x].x, u[y].y));

                // One colour per vertex of the stretched quad.
                cols.Add(col);
                cols.Add(col);
                cols.Add(col);
                cols.Add(col);
            }
        }
    }
}
