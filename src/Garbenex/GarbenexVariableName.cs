namespace Garbenex
{
	/// <summary>
	/// Names of the story variables; each name is also the Lua key of its value, so the spelling
	/// must not change.
	/// </summary>
	public enum GarbenexVariableName
	{
		MemFound,
		CelMech,
		CradGrace,
		CalendarDay,
		MetLunaTerraArc2,
		MetLunaTerraArc3,
		MetLunaTerraArc4,
		MetSaturnArc2,
		MetSaturnArc3,
		MetSaturnArc4,
		MetPlutoArc2,
		MetPlutoArc3,
		MetPlutoArc4
	}
}
