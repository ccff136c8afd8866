/// <summary> Builds the parameters of an effect's description template: {value} and {duration}. </summary>
public static class UnityExtensionsStatic
{
	public sealed class EffectTemplateParameters<TValue, TDuration>
	{
		public EffectTemplateParameters(TValue value, TDuration duration)
		{
			this.value = value;
			this.duration = duration;
		}

		public TValue value { get; private set; }
		public TDuration duration { get; private set; }
	}

	public static EffectTemplateParameters<TValue, TDuration> New<TValue, TDuration>(TValue value, TDuration duration)
	{
		return new EffectTemplateParameters<TValue, TDuration>(value, duration);
	}
}
