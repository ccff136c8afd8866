/*
 * An NGUI texture whose shader is chosen by its serialized Simple or Grey type and its panel's
 * texture-mask clipping, through the sprite class's shared lookup. Assigning shader is ignored,
 * and changing the type re-registers the widget with its panel.
 */
using JetBrains.Annotations;
using UnityEngine;

[ExecuteInEditMode]
public class ExtShaderUITexture: UITexture, IExtShaderUI
{
    [SerializeField] private ExtShaderUISprite.EShaderType m_ShaderType = ExtShaderUISprite.EShaderType.Simple;

    public ExtShaderUISprite.EShaderType shaderType
    {
        get { return m_ShaderType; }
        set
        {
            if (m_ShaderType == value)
                return;
            
            m_ShaderType = value;
            RemoveFromPanel();
            MarkAsChanged();
            CreatePanel();
        }
    }

    public override Shader shader
    {
        get
        {
            bool needMaskedShader = panel != null && panel.clipping == UIDrawCall.Clipping.TextureMask;
            return ExtShaderUISprite.GetShader(shaderType, needMaskedShader);
        }
        set {} 
    }
}
