namespace PSP.Properties
{
	/// <summary>
	/// Holds no resources: the namespace exists because MainForm.StartAndDownload.cs has "using PSP.Properties;".
	/// </summary>
	internal static class Resources
	{
	}
}
