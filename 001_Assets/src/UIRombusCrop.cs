/*
 * Turns a sprite's quad into a diamond. After each fill, every one of the four new vertices and
 * UVs moves to the midpoint between itself and the next, wrapping around. For example, corners
 * (0,0), (0,1), (1,1), (1,0) become (0,0.5), (0.5,1), (1,0.5), (0.5,0). Fills that added any other
 * number of vertices are logged and left unchanged. The static temporary arrays are shared by all
 * instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIRombusCrop : IDisposable {
  readonly UIBasicSprite _sprite;
  static readonly Vector3[] sTempVerts = new Vector3[VERT_COUNT];
  static readonly Vector2[] sTempUVs = new Vector2[VERT_COUNT];
  const int VERT_COUNT = 4;

  public UIRombusCrop(UIBasicSprite sp) {
    _sprite = sp;
    _sprite.onPostFill += OnPostFill;
  }
  
  public void Dispose() {
    _sprite.onPostFill -= OnPostFill;
  }

  void OnPostFill(UIWidget widget, int bufferoffset, List<Vector3> verts, List<Vector2> uvs, List<Color> cols) {
    int length = verts.Count - bufferoffset;
    if (length != VERT_COUNT) {
      Debug.LogError("[UIRombusCrop] can handle only simple fill type: " + length);
      return;
    }

    // The copy is needed because the second loop overwrites vertex 0 before the last vertex reads
    // it as its neighbour.
    for (int i = 0; i < length; ++i) {
      int ind = bufferoffset + i;

      sTempVerts[i] = verts[ind];
      sTempUVs[i] = uvs[ind];
    }

    for (int i = 0; i < length; ++i) {
      int ind = i + bufferoffset;
      int nind = i + 1;
      if (nind == length) {
        nind = 0;
      }

      verts[ind] = Vector3.Lerp(sTempVerts[i], sTempVerts[nind], 0.5f);
      uvs[ind] = Vector2.Lerp(sTempUVs[i], sTempUVs[nind], 0.5f);
    }
  }
}
