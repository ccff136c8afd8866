/*
 * An NGUI sprite whose shader depends on two things: its serialized Simple or Grey type, and
 * whether its panel clips with a texture mask. Together these give four shader variants. The
 * static lookup is built on the first call and is shared with ExtShaderUITexture. Changing the
 * type re-registers the sprite with its panel, so its draw call picks up the new shader.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

[ExecuteInEditMode]
public class ExtShaderUISprite: UISprite, IExtShaderUI
{
    public enum EShaderType
    {
        Simple,
        Grey,
    }

    /// <summary>
    /// Private key that combines the public type with the need for a mask; its int value indexes
    /// the lookup table.
    /// </summary>
    private enum ShaderType
    {
        Simple,
        Grey,
        SimpleMask,
        GreyMask,
    }

    [SerializeField] private EShaderType m_ShaderType = EShaderType.Simple;
    protected UnityEngine.Shader _shader;

    public override Shader shader
    {
        get
        {
            bool needMaskedShader = panel != null && panel.clipping == UIDrawCall.Clipping.TextureMask;
            
            // The result is also stored in _shader each time the property is read.
            return _shader = GetShader(shaderType, needMaskedShader);
        }
        set {} 
    }

    public EShaderType shaderType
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

    private static Dictionary<int, Shader> s_Shaders;

    public static Shader GetShader(EShaderType type, bool needMaskedShader)
    {
        if (s_Shaders == null) 
        { 
            s_Shaders = createShadersLookupTable();
        }

        // E.g. Grey on a texture-mask panel maps to GreyMask, while Simple on an unclipped panel
        // maps to Simple.
        ShaderType shaderType = (ShaderType)((needMaskedShader ? EShaderType.Grey == type ? ShaderType.GreyMask : ShaderType.SimpleMask : (EShaderType.Grey == type ? ShaderType.Grey : ShaderType.Simple)));
        return s_Shaders[(int)shaderType];
    }

    [NotNull]
    private static Dictionary<int, Shader> createShadersLookupTable()
    {
        Dictionary<int, Shader> result = new Dictionary<int, Shader>();

        result.Add((int)ShaderType.Simple, Shader.Find("Unlit/Transparent Colored"));
        result.Add((int)ShaderType.Grey, Shader.Find("Unlit/Transparent Grey"));
        result.Add((int)ShaderType.SimpleMask, Shader.Find("Hidden/Unlit/Transparent Colored (TextureClip)"));
        result.Add((int)ShaderType.GreyMask, Shader.Find("Hidden/Unlit/Transparent Gray (TextureClip)"));
        
        return result;
    }
}
