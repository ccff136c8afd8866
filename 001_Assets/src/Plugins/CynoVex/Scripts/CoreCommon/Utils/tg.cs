/// <summary>
/// A single template parameter: StringTemplate.ToString(new tg&lt;int&gt;(5)) fills the template's {value}.
/// </summary>
public sealed class tg<T>
{
	public tg(T value)
	{
		this.value = value;
	}

	public T value { get; private set; }
}
