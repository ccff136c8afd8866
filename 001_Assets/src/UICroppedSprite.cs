/*
 * Draws only a sub-rectangle of its atlas sprite, trimming each side by a fraction from 0 to 1 of
 * the sprite's size. OnFill finds the sprite, crops its rectangle, derives the inner rectangle
 * from the sprite borders, converts both to texture coordinates and builds geometry through Fill.
 * It then invokes onPostFill with the offset of the new vertices, so hooks such as UIRombusCrop
 * can reshape them. Reset copies display and layout settings from another ExtShaderUISprite on the
 * same object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("NGUI/UI/NGUI Cropped Sprite")]
[ExecuteInEditMode]
public class UICroppedSprite : ExtShaderUISprite
{
  [SerializeField, Range(0.0f, 1.0f)] private float _topIdentation;
  [SerializeField, Range(0.0f, 1.0f)] private float _bottomIdentation;
  [SerializeField, Range(0.0f, 1.0f)] private float _leftIdentation;
  [SerializeField, Range(0.0f, 1.0f)] private float _rigthIdentation;

  protected virtual void Reset() {
    // Takes the first ExtShaderUISprite on the object other than this one; with none, the
    // component keeps its defaults.
    ExtShaderUISprite sprite = gameObject.GetComponents<ExtShaderUISprite>().FirstOrDefault(x => x != this);
    if (sprite == null) {
      return;
    }

    atlas = sprite.atlas;
    spriteName = sprite.spriteName;
    material = sprite.material;
    type = sprite.type;
    flip = sprite.flip;
    color = sprite.color;
    shaderType = sprite.shaderType;

    width = sprite.width;
    height = sprite.height;

    pivot = sprite.pivot;
    depth = sprite.depth;

    aspectRatio = sprite.aspectRatio;
    keepAspectRatio = sprite.keepAspectRatio;

    bottomAnchor = sprite.bottomAnchor;
    topAnchor = sprite.topAnchor;
    leftAnchor = sprite.leftAnchor;
    rightAnchor = sprite.rightAnchor;
  }

  public override void OnFill (List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
  {
    Texture tex = mainTexture;
    if (tex == null)
      return;
    
    // The sprite is looked up by name only when not yet cached; a failed lookup leaves nothing
    // drawn.
    if (mSprite == null)
      mSprite = atlas.GetSprite(spriteName);

    if (mSprite == null)
      return;

    var outer = new Rect(mSprite.x, mSprite.y, mSprite.width, mSprite.height);
    outer = this.CropRect(outer);
    // Borders are subtracted from the cropped size, not the full sprite, so the sliced middle
    // shrinks with the crop.
    Rect inner = new Rect(outer.x + mSprite.borderLeft, outer.y + mSprite.borderTop,
                          outer.width - mSprite.borderLeft - mSprite.borderRight,
                          outer.height - mSprite.borderBottom - mSprite.borderTop);

    outer = NGUIMath.ConvertToTexCoords(outer, tex.width, tex.height);
    inner = NGUIMath.ConvertToTexCoords(inner, tex.width, tex.height);

    // Recorded before Fill so post-fill handlers can tell which entries in the shared lists belong
    // to this sprite.
    int offset = verts.Count;
    this.Fill(verts, uvs, cols, outer, inner);
    
    if (onPostFill != null) {
      onPostFill.Invoke(this, offset, verts, uvs, cols);
    }
  }

  Rect CropRect(Rect rect) {
    float top = _topIdentation;
    float bottom = _bottomIdentation;
    float left = _leftIdentation;
    float rigth = _rigthIdentation;
    // Each side moves inward by its fraction. For example, x from 0 to 100 with left 0.1 and right
    // 0.2 gives xMin 10 and xMax 80. Top lerps yMin toward yMax, and bottom lerps yMax toward
    // yMin.
    Rect newRect = new Rect {
      xMin = Mathf.Lerp(rect.xMin, rect.xMax, left),
      yMin = Mathf.Lerp(rect.yMin, rect.yMax, top),
      xMax = Mathf.Lerp(rect.xMax, rect.xMin, rigth),
      yMax = Mathf.Lerp(rect.yMax, rect.yMin, bottom)
    };

    return newRect;
  }
}
