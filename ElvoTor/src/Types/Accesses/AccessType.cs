namespace ElvoTor.Types.Accesses
{
	/// <summary>
	/// Stored as a byte, so every value must stay within 0 to 255.
	/// </summary>
	public enum AccessType : byte
	{
      None,

      OFF,
      ON,
      Plus,
		Minus,
		Disabled,

      OFF_OFF,
		OFF_ON,
		OFF_Minus,
		OFF_Plus,

		ON_OFF,
		ON_ON,
		ON_Minus,
		ON_Plus,

		Minus_OFF,
		Minus_ON,
		Minus_Minus,
		Minus_Plus,

		Plus_OFF,
		Plus_ON,
		Plus_Minus,
		Plus_Plus,

		/// <summary>
		/// Explicit values set the blocks apart: 0 to 21 for plain and paired codes, 50 to 59 for
		/// LOT, 60 to 63 for set-time and obsolete-group codes, 100 to 104 for C-key
		/// and 201 to 205 for PPlus.
		/// </summary>
		MasterCKeyON = 100,
		SubMasterCKeyON,
		NormalCKeyON,
		CKeyOFF,
		CKeyPlus,

		PPlus = 201,
		ON_PPlus,
		OFF_PPlus,
		Plus_PPlus,
		Minus_PPlus,

		/// <summary>
		/// LOT is declared after PPlus but numbered from 50; inserting anything before it would not shift
		/// the LOT values.
		/// </summary>
		LOT = 50,
		LOTMinus,
		OFF_LOT,
		OFF_LOTMinus,
		ON_LOT,
		ON_LOTMinus,
		Minus_LOT,
		Minus_LOTMinus,
		Plus_LOT,
		Plus_LOTMinus,

		SetTimeON = 60,
		SetTimeOFF,
		SetTimeONOFF,

		/// <summary>
		/// Set on a key line's cylinder group entry while only some cylinders of the group have access.
		/// </summary>
		Obsolete,

		/// <summary>
		/// A lockchart report cell drawn blank.
		/// </summary>
		DUMMY = 255
	}
}
