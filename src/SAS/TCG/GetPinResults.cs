namespace ObsaTec.SAS.TCG
{
	using ObsaTec.CustomClasses;
	using ObsaTec.TCG;

	/// <summary>
	/// @brief Results from GetPIN command.
	/// </summary>
	public class GetPinResults : GenericCommandResults
	{
		/// <summary>
		/// Results from the Get command.
		/// </summary>
		public GetSidResults GetSidResults { get; set; }
	}
}
