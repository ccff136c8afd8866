namespace System
{
    public static class VersionExtension
    {
			public static int ToInt32(this Version version)
			{
				if (version.Revision > 0 && version.Build > 0)
				{
	        return version.Major * 1000000 + version.Minor * 10000 + version.Build * 100 + version.Revision;
				}
				if (version.Build > 0)
				{
	        return version.Major * 1000000 + version.Minor * 10000 + version.Build * 100;
				}
	      return version.Major * 1000000 + version.Minor * 10000;
			}
    }
}
