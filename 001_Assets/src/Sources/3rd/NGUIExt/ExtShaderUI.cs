/*
 * Walks a GameObject and all its descendants, either swapping each NGUI sprite, label and texture
 * for its ext-shader subclass or setting the shader type on whatever IExtShaderUI component each
 * object carries. A swap adds the new component to the same object and copies the shared widget
 * properties, then the type-specific ones. Only after that does it destroy the old component,
 * because the copy reads from it. Objects that already carry the ext-shader type are left alone,
 * so running the replacement twice adds nothing.
 */
using System;
using UnityEngine;

public static class ExtShaderUI
{
    public static void ReplaceWithExtShaderR(GameObject root)
    {
        ApplyR(root, ReplaceWithExtShader);
    }

    public static void SwitchShaderR(GameObject root, ExtShaderUISprite.EShaderType type)
    {
        ApplyR(root, go => SwitchShader(go, type));
    }

    /// <summary>
    /// Runs the action on the object first, then recurses into each child in index order, so every
    /// descendant is visited depth-first in pre-order.
    /// </summary>
    private static void ApplyR(GameObject root, Action<GameObject> action)
    {
        action(root);

        Transform rootTransform = root.transform;
        int children = rootTransform.childCount;
        for (int childInd = 0; childInd < children; ++childInd)
        {
            ApplyR(rootTransform.GetChild(childInd).gameObject, action);
        }
    }

    /// <summary>
    /// One object may hold more than one of these widgets; each is checked and replaced on its own,
    /// and an absent one comes back null and is skipped.
    /// </summary>
    private static void ReplaceWithExtShader(GameObject go)
    {
        ReplaceWithExtShader(go.GetComponent<UISprite>());
        ReplaceWithExtShader(go.GetComponent<UILabel>());
        ReplaceWithExtShader(go.GetComponent<UITexture>());
    }

    private static void ReplaceWithExtShader(UISprite sprite)
    {
        // The type check leaves an already converted sprite untouched, so it is not swapped for a
        // second copy of itself.
        if (sprite == null || sprite is ExtShaderUISprite)
            return;

        ExtShaderUISprite newSprite = sprite.gameObject.AddComponent<ExtShaderUISprite>();
        CopyUIBasicSpriteProps(newSprite, sprite);

        newSprite.atlas = sprite.atlas;
        newSprite.spriteName = sprite.spriteName;
        newSprite.applyGradient = sprite.applyGradient;
        newSprite.gradientTop = sprite.gradientTop;
        newSprite.gradientBottom = sprite.gradientBottom;
        
        DestroyComponent(sprite);
    }
    
    private static void ReplaceWithExtShader(UILabel label)
    {
        if (label == null || label is ExtShaderUILabel)
            return;

        ExtShaderUILabel newLabel = label.gameObject.AddComponent<ExtShaderUILabel>();
        CopyUIWidgetProps(newLabel, label);

        newLabel.material = label.material;

        newLabel.bitmapFont = label.bitmapFont;
        newLabel.trueTypeFont = label.trueTypeFont;
        newLabel.text = label.text;
        newLabel.fontSize = label.fontSize;
        newLabel.fontStyle = label.fontStyle;
        newLabel.alignment = label.alignment;
        newLabel.applyGradient = label.applyGradient;
        newLabel.gradientTop = label.gradientTop;
        newLabel.gradientBottom = label.gradientBottom;
        newLabel.spacingX = label.spacingX;
        newLabel.spacingY = label.spacingY;
        newLabel.useFloatSpacing = label.useFloatSpacing;
        newLabel.floatSpacingX = label.floatSpacingX;
        newLabel.floatSpacingY = label.floatSpacingY;
        newLabel.overflowEllipsis = label.overflowEllipsis;
        newLabel.overflowWidth = label.overflowWidth;
        newLabel.supportEncoding = label.supportEncoding;
        newLabel.symbolStyle = label.symbolStyle;
        newLabel.overflowMethod = label.overflowMethod;
        newLabel.multiLine = label.multiLine;
        newLabel.maxLineCount = label.maxLineCount;
        newLabel.effectStyle = label.effectStyle;
        newLabel.effectColor = label.effectColor;
        newLabel.effectDistance = label.effectDistance;
        newLabel.customModifier = label.customModifier;
        newLabel.modifier = label.modifier;
        
        DestroyComponent(label);
    }

    private static void ReplaceWithExtShader(UITexture texture)
    {
        if (texture == null || texture is ExtShaderUITexture)
            return;

        var newTexture = texture.gameObject.AddComponent<ExtShaderUITexture>();
        CopyUIWidgetProps(newTexture, texture);
        
        newTexture.material = texture.material;
        
        // The main texture is copied only when it differs from the material's own texture; with no
        // material the new component keeps its default main texture.
        if (texture.material != null && texture.mainTexture != texture.material.mainTexture)
        {
            newTexture.mainTexture = texture.mainTexture;
        }
        newTexture.border = texture.border;
        newTexture.uvRect = texture.uvRect;
        newTexture.fixedAspect = texture.fixedAspect;
        
        DestroyComponent(texture);
    }
    
    /// <summary>
    /// Copies the UIWidget-level state of anchors, callbacks, sizing, hit checks, color, pivot and
    /// depth. The callback delegates are assigned by reference, so handlers registered on the old
    /// widget also fire on the new one.
    /// </summary>
    private static void CopyUIWidgetProps(UIWidget dest, UIWidget src)
    {
        dest.leftAnchor = src.leftAnchor;
        dest.rightAnchor = src.rightAnchor;
        dest.bottomAnchor = src.bottomAnchor;
        dest.topAnchor = src.topAnchor;
        dest.updateAnchors = src.updateAnchors;

        dest.finalAlpha = src.finalAlpha;

        dest.onChange = src.onChange;
        dest.onPostFill = src.onPostFill;
        dest.onRender = src.onRender;

        dest.autoResizeBoxCollider = src.autoResizeBoxCollider;
        dest.hideIfOffScreen = src.hideIfOffScreen;

        dest.keepAspectRatio = src.keepAspectRatio;
        dest.aspectRatio = src.aspectRatio;

        dest.hitCheck = src.hitCheck;
        dest.drawRegion = src.drawRegion;

        dest.width = src.width;
        dest.height = src.height;
        dest.color = src.color;
        dest.rawPivot = src.rawPivot;

        dest.depth = src.depth;
    }

    /// <summary>
    /// Widget state is copied first, then the slicing and fill settings that only UIBasicSprite
    /// has; the label and texture paths call CopyUIWidgetProps directly instead.
    /// </summary>
    private static void CopyUIBasicSpriteProps(UIBasicSprite dest, UIBasicSprite src)
    {
        CopyUIWidgetProps(dest, src);

        dest.centerType = src.centerType;
        dest.leftType = src.leftType;
        dest.rightType = src.rightType;
        dest.topType = src.topType;
        dest.bottomType = src.bottomType;
        dest.type = src.type;
        dest.flip = src.flip;
        dest.fillDirection = src.fillDirection;
        dest.fillAmount = src.fillAmount;
        dest.invert = src.invert;
    }

    /// <summary>
    /// Application.isEditor is also true during play mode inside the editor, so there the component
    /// is removed at once. In builds Destroy defers removal to the end of the frame, and Destroy
    /// cannot be used in edit mode.
    /// </summary>
    private static void DestroyComponent(Component component)
    {
        if (Application.isEditor)
            UnityEngine.Object.DestroyImmediate(component);
        else
            UnityEngine.Object.Destroy(component);
    }
    
    /// <summary>
    /// Objects without an IExtShaderUI component are skipped; each component's setter rebuilds its
    /// draw call only when the type actually changes.
    /// </summary>
    private static void SwitchShader(GameObject go, ExtShaderUISprite.EShaderType type)
    {
        var shaderUI = go.GetComponent<IExtShaderUI>();
        if (shaderUI != null)
            shaderUI.shaderType = type;
    }
}
