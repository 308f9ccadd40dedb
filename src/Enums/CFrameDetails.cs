namespace DecodeUtils.Enums
{
	/// <summary>
	/// This class is usefull to convert EFrameDetails
	/// to a string
	/// </summary>
	public class CFrameDetails
	{
		/// <summary>
		/// Only LC and LE have labels; every other value gives "" so nothing is shown for it.
		/// </summary>
		public static string GetFrameDetailsLabel(EFrameDetails frameDetails)
		{
			switch(frameDetails)
			{
				case EFrameDetails.LC:
					return "Lc";
				case EFrameDetails.LE:
					return "Le";
				default:
					return "";
			}
		}
	}
}
