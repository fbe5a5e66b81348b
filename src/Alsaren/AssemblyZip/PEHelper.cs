using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Alsaren.AssemblyZip
{
    public static class PEHelper
    {
        public enum PEFileTypeEnum
        {
            Unknown = 0,
            DotNet,
            Native,
        }
        /// <summary>
        /// Returns Unknown for files that do not start with "MZ", whose NT headers lie beyond the
        /// first 4096 bytes, and for optional-header magic values other than PE32 or PE32+, such as ROM.
        /// </summary>
        public static PEFileTypeEnum GetPEFileType(string file)
        {
            PEFileTypeEnum result = PEFileTypeEnum.Unknown;
            int headSize = 4096;
            byte[] bytes = new byte[headSize];
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                // Only the first 4096 bytes are examined. A shorter file leaves the rest of the
                // buffer zero.
                stream.Read(bytes, 0, headSize);
            }
            // "MZ" is read as bytes 0x4D, 0x5A at offsets 0 and 1.
            if (bytes[1] == 0x5A && bytes[0] == 0x4D)//dll file
            {
                //alloc memory
                IntPtr mem = Marshal.AllocHGlobal(headSize);
                Marshal.Copy(bytes, 0, mem, headSize);
                IMAGE_DOS_HEADER dosHeader = Marshal.PtrToStructure<IMAGE_DOS_HEADER>(mem);
                //get nt header; one that does not lie within the bytes read leaves the type Unknown
                bool inBuffer = dosHeader.e_lfanew >= 0 && dosHeader.e_lfanew <= headSize - 24 - Marshal.SizeOf<IMAGE_OPTIONAL_HEADER64>();
                IntPtr ntPtr = IntPtr.Add(mem, dosHeader.e_lfanew + 24);
                Int16 optionHeaderFlag = inBuffer ? Marshal.ReadInt16(ntPtr) : (short)0;
                if (optionHeaderFlag == (int)OptionalHeaderMagicEnum.x64)//x64
                {
                    IMAGE_OPTIONAL_HEADER64 optionHeader = Marshal.PtrToStructure<IMAGE_OPTIONAL_HEADER64>(ntPtr);
                    // Directory entry 14 is the CLR runtime header. A nonzero size marks a managed
                    // assembly.
                    if (optionHeader.DataDirectory[14].Size > 0)
                    {
                        result = PEFileTypeEnum.DotNet;
                    }
                    else
                    {
                        result = PEFileTypeEnum.Native;
                    }
                }
                else if (optionHeaderFlag == (int)OptionalHeaderMagicEnum.x86)//x86
                {
                    IMAGE_OPTIONAL_HEADER32 optionHeader = Marshal.PtrToStructure<IMAGE_OPTIONAL_HEADER32>(ntPtr);
                    if (optionHeader.DataDirectory[14].Size > 0)
                    {
                        result = PEFileTypeEnum.DotNet;
                    }
                    else
                    {
                        result = PEFileTypeEnum.Native;
                    }
                }
                // The buffer copy is released on both the x64 and x86 paths, and also when the
                // magic is unrecognised.
                Marshal.FreeHGlobal(mem);
            }
            Array.Clear(bytes, 0, headSize);
            return result;
        }
    }
}
