/*
 * Holds the art asset paths for one visual variant: three town background layers plus a normal and
 * a cold map-art layer path.
 */
namespace Archmage
{
	public class HexArtVariation
	{
		public string townBackGroundMain;
		public string townBackGroundSide;
		public string townBackGroundTop;
		public string hexArtLayerPath;
		public string hexArtLayerColdPath;

		/// <summary>
		/// The default constructor sets every path to an empty string rather than null, so string
		/// operations on a default instance do not throw.
		/// </summary>
		public HexArtVariation()
		{
			townBackGroundMain = "";
			townBackGroundSide = "";
			townBackGroundTop = "";
			hexArtLayerPath = "";
			hexArtLayerColdPath = "";
		}

		public HexArtVariation(string townBackGroundMain, string townBackGroundSide, string townBackGroundTop, string hexArtLayerPath, string hexArtLayerColdPath)
		{
			this.townBackGroundMain = townBackGroundMain;
			this.townBackGroundSide = townBackGroundSide;
			this.townBackGroundTop = townBackGroundTop;
			this.hexArtLayerPath = hexArtLayerPath;
			this.hexArtLayerColdPath = hexArtLayerColdPath;
		}
	}
}
