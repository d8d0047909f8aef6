namespace PSP.Properties
{
	/// <summary>
	/// Holds no resources: the namespace exists because MainForm.4.cs has "using PSP.Properties;".
	/// </summary>
	internal static class Resources
	{
	}
}
