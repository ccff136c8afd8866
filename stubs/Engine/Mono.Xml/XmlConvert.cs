// Stand-in for the XmlConvert of the Mono.Xml library the game shipped (its class is not in the tree); hands on to System.Xml.XmlConvert.
using System;

namespace Mono.Xml
{
	public static class XmlConvert
	{
		public static string ToString(TimeSpan value) { return System.Xml.XmlConvert.ToString(value); }
		public static string ToString(Guid value) { return System.Xml.XmlConvert.ToString(value); }
		public static Guid ToGuid(string s) { return System.Xml.XmlConvert.ToGuid(s); }
		public static TimeSpan ToTimeSpan(string s) { return System.Xml.XmlConvert.ToTimeSpan(s); }
	}
}
