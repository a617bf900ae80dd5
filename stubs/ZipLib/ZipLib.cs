// Stands in for ZipLib (a renamed SharpZipLib): the GZip and BZip2 streams Functions.cs uses, handing on to the SharpZipLib package.
using System.IO;

namespace ZipLib.GZip
{
	public class GZipOutputStream : ICSharpCode.SharpZipLib.GZip.GZipOutputStream
	{
		public GZipOutputStream(Stream baseOutputStream) : base(baseOutputStream) {}
	}

	public class GZipInputStream : ICSharpCode.SharpZipLib.GZip.GZipInputStream
	{
		public GZipInputStream(Stream baseInputStream) : base(baseInputStream) {}
	}
}

namespace ZipLib.BZip2
{
	public class BZip2OutputStream : ICSharpCode.SharpZipLib.BZip2.BZip2OutputStream
	{
		public BZip2OutputStream(Stream stream, int blockSize) : base(stream, blockSize) {}
	}

	public class BZip2InputStream : ICSharpCode.SharpZipLib.BZip2.BZip2InputStream
	{
		public BZip2InputStream(Stream stream) : base(stream) {}
	}
}
