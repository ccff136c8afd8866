/// <summary>
/// Anything whose ExtShaderUISprite.EShaderType can be read and set.
/// </summary>
public interface IExtShaderUI
{
    ExtShaderUISprite.EShaderType shaderType { get; set; }
}
