// Stand-in of the ImageVideoContactPicker plug-in (the Android gallery picker), written from Client.cs's call:
// there is no gallery here, so nothing is picked.
namespace ImageVideoContactPicker
{
	public static class AndroidPicker
	{
		public static void BrowseImage() { }
	}
}
