using System;
using System.Runtime.InteropServices;

namespace LordaTix
{
    /// <summary>
    /// This class provides Helper methods for working with binary structures.
    /// </summary>
    public static class BinaryStructConverter
    {

        /// <summary>
        /// This method converts a byte array into an object that is populated
        /// with the bytes as a C style structure.
        /// </summary>
        /// <typeparam name="T">The type to convert</typeparam>
        /// <param name="bytes">The bytes to convert</param>
        /// <returns>The object with it's properties set from the bytes</returns>
        public static T FromByteArray<T>(byte[] bytes) where T : struct
        {
            IntPtr ptr = IntPtr.Zero;
            try
            {
                //Get a pointer to unmanaged memory
                int size = Marshal.SizeOf(typeof(T));
                ptr = Marshal.AllocHGlobal(size);
                Marshal.Copy(bytes, 0, ptr, size);
                //Convert into managed
                object obj = Marshal.PtrToStructure(ptr, typeof(T));
                return (T) obj;
            }
            finally
            {
                //Free up used memory
                if (ptr != IntPtr.Zero)
                    Marshal.FreeHGlobal(ptr);
                
            }
            
        }

        /// <summary>
        /// This method converts an object into a byte array that can be used
        /// like a C style structure.
        /// </summary>
        /// <typeparam name="T">The type of struct to convert</typeparam>
        /// <param name="obj">The object to convert</param>
        /// <returns>A byte array representing the object</returns>
        public static byte[] ToByteArray<T>(T obj) where T : struct
        {
            IntPtr ptr = IntPtr.Zero;
            try
            {
                //Make the unmanaged memory which can be used for 
                //the struct
                int size = Marshal.SizeOf(typeof(T));
                ptr = Marshal.AllocHGlobal(size);
                Marshal.StructureToPtr(obj, ptr, false);
                //Create a byte array
                byte[] bytes = new byte[size];
                Marshal.Copy(ptr, bytes, 0, size);
                return bytes;
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                    Marshal.FreeHGlobal(ptr);
            }

        }


    }
}
