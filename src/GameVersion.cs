/// <summary>
/// Exposes one static, writable integer field, SvnVersion, visible throughout this assembly.
/// </summary>
internal class GameVersion
{
	public static int SvnVersion = 5373;
}
