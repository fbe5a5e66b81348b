/*
 * Declares PE header layouts for marshaling: a data-directory entry, the 32-bit and 64-bit NT
 * headers, and the optional-header magic values that tell them apart.
 */
namespace Alsaren.AssemblyZip
{
	public struct IMAGE_DATA_DIRECTORY
	{
		public uint VirtualAddress;
		public uint Size;
	}
	
	public struct IMAGE_NT_HEADERS32
	{
		public uint Signature;
		public IMAGE_FILE_HEADER FileHeader;
		public IMAGE_OPTIONAL_HEADER32 OptionalHeader;
	}
	
	public struct IMAGE_NT_HEADERS64
	{
		public uint Signature;
		public IMAGE_FILE_HEADER FileHeader;
		public IMAGE_OPTIONAL_HEADER64 OptionalHeader;
    }

    public enum OptionalHeaderMagicEnum
    {
        x86 = 0x10b,
        x64 = 0x20b,
        ROM = 0x107
    }
}
