// Stand-in of the ImageVideoContactPicker plug-in (the Android gallery picker), written from Client.cs's calls:
// there is no gallery here, so nothing is picked and no pick is reported.
namespace ImageVideoContactPicker
{
	public static class AndroidPicker
	{
		public static void BrowseImage() { }
	}

	public static class PickerEventListener
	{
#pragma warning disable 67
		public static event System.Action<string> onImageSelect;
#pragma warning restore 67
	}
}
