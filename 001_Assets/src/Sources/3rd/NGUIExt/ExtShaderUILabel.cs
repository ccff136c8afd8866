/*
 * An NGUI label whose shader is picked from a shared table by its serialized Simple or Grey type
 * rather than being settable, with no mask variant. Changing the type removes the label from its
 * panel, marks it changed and creates the panel link again, so its geometry is rebuilt with the
 * new shader.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ExtShaderUILabel: UILabel, IExtShaderUI
{
    [SerializeField] private ExtShaderUISprite.EShaderType m_ShaderType = ExtShaderUISprite.EShaderType.Simple;
    
    public ExtShaderUISprite.EShaderType shaderType
    {
        get{ return m_ShaderType; }
        set
        {
            if (m_ShaderType == value) return;
            m_ShaderType = value;
            
            RemoveFromPanel();
            MarkAsChanged();
            CreatePanel();
        }
    }
    
    public override Shader shader
    {
        get { return GetShader(shaderType); }
        // Assignments are ignored; the shader always follows shaderType.
        set {} 
    }
    
    
    private static Dictionary<ExtShaderUISprite.EShaderType, Shader> s_Shaders;
    
    private static Shader GetShader(ExtShaderUISprite.EShaderType type)
    {
        // The table is built on first use and then kept for all labels.
        if (s_Shaders == null) 
        { 
            initShaders();
        }

        return s_Shaders[type];
    }

    private static void initShaders()
    {
        s_Shaders = new Dictionary<ExtShaderUISprite.EShaderType, Shader>();
        
        s_Shaders.Add(ExtShaderUISprite.EShaderType.Simple, Shader.Find("Unlit/Text"));
        s_Shaders.Add(ExtShaderUISprite.EShaderType.Grey, Shader.Find("Unlit/Text Grey"));
    }
}
