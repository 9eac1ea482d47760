namespace ObsaTec.SAS.TCG
{
	using ObsaTec.CustomClasses;
	using ObsaTec.TCG;

	/// <summary>
	/// @brief Results from GetMethod command.
	/// </summary>
	public class DoGetMethodResults<OutType> : GenericCommandResults where OutType : ComPacket
	{
		/// <summary>
		/// Results from the Get command.
		/// </summary>
		public OutType ReturnData { get; set; }
	}
}
