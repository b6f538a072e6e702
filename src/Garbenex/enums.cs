/*
 * Declares integer-backed enums for states, characters, factions and color keys; each uses NONE as
 * zero, so an unassigned value of any of them reads as NONE.
 */
namespace Garbenex
{
	public enum GarbenexState
	{
		NONE = 0,
		BootSplash = 1,
		Boot = 2,
		Chat = 3,
		Game = 4,
		Loading = 5,
		Mail = 6,
		MainMenu = 7,
		MissionSelect = 8,
		Mission = 9,
		Options = 10,
		/// <summary>
		/// No member has the value 11, so casting 11 to this type yields an unnamed value.
		/// </summary>
		PrototypeDone = 12,
		Credits = 13
	}

	public enum GarbenexCharacter
	{
		NONE = 0,
		Saturn = 1,
		Pluto = 2,
		LunaTerra = 3
	}

	public enum GarbenexFaction
	{
		NONE = 0,
		CelestialMechanics = 1,
		CradlesGraces = 2,
		MemorialFoundation = 3
	}

	public enum ColorKey
	{
		NONE = 0,
		Frame = 1,
		Base = 2,
		Text = 3,
		HighlightBase = 4,
		HighlightText = 5,
		RightSideAccent = 6,
		LeftSideAccent = 7,
		SidebarBase = 8,
		SidebarText = 9,
		SidebarHighlightBase = 10,
		SidebarHighlightText = 11
	}
}
