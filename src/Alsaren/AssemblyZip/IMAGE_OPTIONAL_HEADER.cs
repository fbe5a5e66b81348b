/*
 * Declares the two forms of the PE optional header as sequentially laid out structs, so that
 * marshalling the header bytes into one maps each field to its offset in the file. Field order and
 * field widths are therefore the file layout, and neither may be reordered or retyped. Which
 * struct to use is decided by Magic, which both begin with at offset 0.
 */
using System.Runtime.InteropServices;

namespace Alsaren.AssemblyZip
{
    /// <summary>
    /// The PE32 optional header (Magic 0x10b); entry 14 of DataDirectory is the CLR runtime header.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct IMAGE_OPTIONAL_HEADER32
    {
        /// <summary>
        /// Both structs start with this ushort, so it can be read before choosing which layout to
        /// marshal the rest into.
        /// </summary>
        public ushort Magic;
        public byte MajorLinkerVersion;
        public byte MinorLinkerVersion;
        public uint SizeOfCode;
        public uint SizeOfInitializedData;
        public uint SizeOfUninitializedData;
        public uint AddressOfEntryPoint;
        public uint BaseOfCode;
        /// <summary>
        /// BaseOfData and ImageBase take bytes 24 to 31 here; the PE32+ form fills the same 8 bytes
        /// with a ulong ImageBase, so SectionAlignment sits at offset 32 in both.
        /// </summary>
        public uint BaseOfData;
        public uint ImageBase;
        public uint SectionAlignment;
        public uint FileAlignment;
        public ushort MajorOperatingSystemVersion;
        public ushort MinorOperatingSystemVersion;
        public ushort MajorImageVersion;
        public ushort MinorImageVersion;
        public ushort MajorSubsystemVersion;
        public ushort MinorSubsystemVersion;
        public uint Win32VersionValue;
        public uint SizeOfImage;
        public uint SizeOfHeaders;
        public uint CheckSum;
        public ushort Subsystem;
        public ushort DllCharacteristics;
        /// <summary>
        /// Offset 72 in both forms; these four sizes are uint here, which puts LoaderFlags at 88
        /// and DataDirectory at 96.
        /// </summary>
        public uint SizeOfStackReserve;
        public uint SizeOfStackCommit;
        public uint SizeOfHeapReserve;
        public uint SizeOfHeapCommit;
        public uint LoaderFlags;
        public uint NumberOfRvaAndSizes;
        /// <summary>
        /// Marshalled as exactly 16 entries whatever NumberOfRvaAndSizes holds; only the first
        /// NumberOfRvaAndSizes entries carry meaning.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public IMAGE_DATA_DIRECTORY[] DataDirectory;
    }

    /// <summary>
    /// The PE32+ optional header (Magic 0x20b): no BaseOfData, and 64-bit image base and sizes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct IMAGE_OPTIONAL_HEADER64
    {
        public ushort Magic;
        public byte MajorLinkerVersion;
        public byte MinorLinkerVersion;
        public uint SizeOfCode;
        public uint SizeOfInitializedData;
        public uint SizeOfUninitializedData;
        public uint AddressOfEntryPoint;
        public uint BaseOfCode;
        /// <summary>
        /// Wider than in PE32 but replacing BaseOfData, so the offsets after it match the 32-bit
        /// struct up to the stack sizes.
        /// </summary>
        public ulong ImageBase;
        public uint SectionAlignment;
        public uint FileAlignment;
        public ushort MajorOperatingSystemVersion;
        public ushort MinorOperatingSystemVersion;
        public ushort MajorImageVersion;
        public ushort MinorImageVersion;
        public ushort MajorSubsystemVersion;
        public ushort MinorSubsystemVersion;
        public uint Win32VersionValue;
        public uint SizeOfImage;
        public uint SizeOfHeaders;
        public uint CheckSum;
        public ushort Subsystem;
        public ushort DllCharacteristics;
        /// <summary>
        /// These four are ulong, 16 bytes more than in PE32, which moves LoaderFlags to offset 104
        /// and DataDirectory to 112.
        /// </summary>
        public ulong SizeOfStackReserve;
        public ulong SizeOfStackCommit;
        public ulong SizeOfHeapReserve;
        public ulong SizeOfHeapCommit;
        public uint LoaderFlags;
        public uint NumberOfRvaAndSizes;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public IMAGE_DATA_DIRECTORY[] DataDirectory;
    }
}
