// The persistence codec and serializer are internal; the toolkit's tests reach them.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("DTMKit.Tests")]
