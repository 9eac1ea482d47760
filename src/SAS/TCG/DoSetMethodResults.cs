namespace ObsaTec.SAS.TCG
{
	using ObsaTec.CustomClasses;
	using ObsaTec.TCG;

	/// <summary>
	/// @brief Results from SetMethod command.
	/// </summary>
	public class DoSetMethodResults : GenericCommandResults
	{
		/// <summary>
		/// Response to the Set request.
		/// </summary>
		public ComPacket SetResultsData { get; set; }
	}
}
