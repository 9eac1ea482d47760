namespace ObsaTec.SAS.TCG
{
	using ObsaTec.CustomClasses;
	using ObsaTec.TCG;

	/// <summary>
	/// @brief Results from SetPIN command.
	/// </summary>
	public class SetPINResults : GenericCommandResults
	{
		/// <summary>
		/// Results from the Set command.
		/// </summary>
		public SetMethodResults SetResponse { get; set; }
	}
}
