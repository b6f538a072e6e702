/// <summary>
/// Requires implementers to expose a readable and writable string tag prefix.
/// </summary>
public interface IES2PrefixedType
{
	string TagPrefix
	{
		get;
		set;
	}
}
