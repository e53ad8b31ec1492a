/// <summary>
/// Continues the system ID numbering at 39, with MAX_SYSTEMS one past the last.
/// </summary>
public class LooperSystems
{
	public enum Systems
	{
		PLINKO_SERVER = 39,															// 39
		LEVEL_MANAGER,                                                              // 40
		MAX_SYSTEMS																	// 41
}
}
