using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;

namespace Lorrenia.CipherLibrary.CryptoApiWrapper
{
    /// <summary>
    /// Process-wide check that the entry assembly and the assembly calling CheckExeSignature carry
    /// the same public key token.
    /// </summary>
    public static class HDisposedException
    {
        // Methods
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool CheckExeSignature()
        {
            byte[]? callingTokenCopy;
            int callingTokenLength;
            byte[] entryTokenCopy;
            string callingTokenText;
            Assembly entryAssembly;
            byte[] callingToken;
            int entryTokenLength;
            byte[] entryToken;
            string entryTokenText;
            bool isMatch;
            Nullable<EBase64Format> callingBase64Format;
            Nullable<EBase64Format> entryBase64Format;
            Assembly callingAssembly;
            bool checkResult;
            entryTokenText = null;
            callingTokenText = null;
            // GetCallingAssembly reports the assembly that called this method, so wrapping the
            // call in another method of this library would change which assembly is checked.
            callingAssembly = Assembly.GetCallingAssembly();
            // Each calling assembly's completed comparison is cached for the life of the process,
            // so a later call from that assembly gets its own answer. Early false returns below
            // do not set the cache, so those checks repeat on each call.
            if (gCheckResults.TryGetValue(callingAssembly, out checkResult))
            {
                return checkResult;
            }
            entryAssembly = Assembly.GetEntryAssembly();
            if (null == entryAssembly)
            {
                // Entry assembly is null when the process was not started from a managed
                // executable, for example under some hosts; that is treated as an error, not a
                // mismatch.
                throw new SystemException("nullptr == assembly1!");
            }
            entryToken = new AssemblyName(entryAssembly.FullName).GetPublicKeyToken();
            if (null == entryToken)
            {
                // An unsigned assembly has no token, so the check fails instead of comparing two
                // empty values as equal.
                return false;
            }
            entryTokenLength = entryToken.Length;
            if (0 == entryTokenLength)
            {
                return false;
            }
            entryTokenCopy = new byte[entryTokenLength];
            entryToken.CopyTo(entryTokenCopy, 0);
            entryTokenText = null;
            entryBase64Format = null;
            // Both tokens are turned into hex text and compared as strings; a usual token of 8
            // bytes becomes 16 hex characters.
            HashCrypto.BytesToString(entryTokenCopy, ECryptStringFormat.E_HEX, entryBase64Format, out entryTokenText);
            callingToken = new AssemblyName(callingAssembly.FullName).GetPublicKeyToken();
            if (null == callingToken)
            {
                return false;
            }
            callingTokenLength = callingToken.Length;
            if (0 == callingTokenLength)
            {
                return false;
            }
            callingTokenCopy = new byte[callingTokenLength];
            callingToken.CopyTo(callingTokenCopy, 0);
            callingTokenText = null;
            callingBase64Format = null;
            HashCrypto.BytesToString(callingTokenCopy, ECryptStringFormat.E_HEX, callingBase64Format, out callingTokenText);
            // string.Compare returns 0 only for equal text, so two tokens match only when every
            // hex digit agrees.
            isMatch = string.Compare(entryTokenText, callingTokenText) == 0;
            gCheckResults[callingAssembly] = isMatch;
            return isMatch;
        }

        // Fields
        private static readonly ConcurrentDictionary<Assembly, bool> gCheckResults = new ConcurrentDictionary<Assembly, bool>();
    }
}
namespace Lorrenia.CipherLibrary.CryptoApiWrapper
{
    public partial class AsymmetricCrypto : IDisposable
    {
        // Fields
        private unsafe CryptoApi.CAsymmetricCrypto* mAsymmetricCrypto;

        // Methods
        private void FinalizeNative()
        {
            // this is never null inside an instance method, so the branch always runs and
            // finalization falls through to the public Dispose.
            if (this != null)
            {
                ((IDisposable)this).Dispose();
            }
            // Keeps the object reachable until the native call has returned, so the finalizer
            // cannot run during it.
            GC.KeepAlive(this);
        }

        // Properties
        public unsafe bool IsInitialized
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            bool b;
            // Reads state from the native object; GC.KeepAlive below holds the wrapper alive until
            // the read has finished.
            b = NativeMethods.AsymmetricCryptoIsInitialized(mAsymmetricCrypto);
            GC.KeepAlive(this);
            return b;
        }
    }

        //
        // Summary:
        //     Executes application-defined tasks associated with freeing, releasing, or
        //     resetting unmanaged resources.
        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // disposing is true on an explicit Dispose call and false on the finalizer path.
            if (disposing)
            {
                DestroyNative();
            }
            else
            {
                FinalizeNative();
            }
        }

        //
        // Summary:
        //     Releases all resources used by this instance.
        public void Dispose()
        {
            this.Dispose(true);
            // After an explicit dispose the finalizer is suppressed, so the native object is
            // released only once.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
    internal struct exception_ptr
    {
        // Fields
        private long storage;

        // Methods
        //
        // Summary:
        //     Finalizes an instance of the exception_ptr class.
        [SpecialName]
        public static unsafe void Destroy(exception_ptr* pointer)
        {
            NativeMethods.__ExceptionPtrDestroy((void*)pointer);
        }
    }
}
namespace Lorrenia.CipherLibrary.CryptoApiWrapper
{
    /// <summary>
    /// Exposes one byte read from native code once, when the type is first used.
    /// </summary>
    public static class CommonCipher
    {
        // Methods
        static CommonCipher()
        {
            // Read once in the static constructor, so later changes on the native side are not
            // seen through KeyNum.
            gKeyNum = NativeMethods.KeyNumber;
        }

        // Properties
        public static byte KeyNum
        {
            get
            {
                return gKeyNum;
            }
        }

        // Fields
        private static byte gKeyNum;
    }
}
namespace msclr.interop
{
    internal class context_node_base
    {
        // Methods
        public context_node_base()
        {
        }

        // Fields
        public static bool _Needs_Context = true;
    }
}
namespace msclr.interop
{
    /// <summary>
    /// Owns a native char array and frees it with array delete when disposed.
    /// </summary>
    internal class NativePointerHolder : context_node_base, IDisposable
    {
        // Fields
        private unsafe sbyte* _ptr;

        // Methods
        private unsafe void ReleasePointer()
        {
            NativeMethods.DeleteArray((void*)_ptr);
            GC.KeepAlive(this);
        }

        //
        // Summary:
        //     Executes application-defined tasks associated with freeing, releasing, or
        //     resetting unmanaged resources.
        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches release the same array; the finalizer path reaches it through
            // ReleasePointer.
            if (disposing)
            {
                NativeMethods.DeleteArray((void*)_ptr);
                GC.KeepAlive(this);
            }
            else
            {
                ReleasePointer();
            }
        }

        //
        // Summary:
        //     Releases all resources used by this instance.
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
    /// <summary>
    /// Copies a managed string into a zero-terminated UTF-16 buffer in unmanaged memory and hands
    /// that pointer to the caller; the buffer lives until this object is disposed.
    /// </summary>
    internal class UnicodeStringMarshaler : context_node_base, IDisposable
    {
        // Fields
        private IntPtr _ip;

        // Methods
        public unsafe UnicodeStringMarshaler(char** _to_object, string _from_object)
        {
            // A null string gives IntPtr.Zero, so the caller receives a null char pointer.
            _ip = Marshal.StringToHGlobalUni(_from_object);
            *_to_object = (char*)_ip.ToPointer();
            GC.KeepAlive(this);
        }

        private void FreeBuffer()
        {
            // Skips freeing when StringToHGlobalUni returned zero for a null input.
            if (_ip != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_ip);
            }
            GC.KeepAlive(this);
        }

        //
        // Summary:
        //     Executes application-defined tasks associated with freeing, releasing, or
        //     resetting unmanaged resources.
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                FreeBuffer();
            }
            else
            {
                FreeBuffer();
            }
        }

        //
        // Summary:
        //     Releases all resources used by this instance.
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
    /// <summary>
    /// Gathers the marshalers created during one conversion and releases them together when the
    /// context is disposed.
    /// </summary>
    internal class marshal_context : IDisposable
    {
        // Fields
        internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

        // Methods
        public marshal_context()
        {
        }

        /// <summary>
        /// Disposes entries in the order they were added; entries that are not IDisposable are
        /// skipped. An exception from one Dispose stops the loop, and the entries after it are not
        /// released.
        /// </summary>
        private void CleanUp()
        {
            IDisposable disposable;
            LinkedList<object>.Enumerator enumerator = _clean_up_list.GetEnumerator();
            if (enumerator.MoveNext())
            {
                do
                {
                    disposable = enumerator.Current as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                while (enumerator.MoveNext());
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Only the explicit dispose path cleans up; the list holds managed objects that take care
        /// of their own finalization.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                CleanUp();
            }
        }

        //
        // Summary:
        //     Releases all resources used by this instance.
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
namespace Lorrenia.CipherLibrary.CryptoApiWrapper
{
    public partial class HashCrypto : IDisposable
    {
        // Fields
        private unsafe CryptoApi.CHashCrypto* mHashCrypto;

        // Methods
        //
        // Summary:
        //     Initializes a new instance of the HashCrypto class.
        public unsafe HashCrypto()
        {
            // The native CHashCrypto object occupies 16 bytes; this size must match the one passed
            // to Delete here and in DestroyNative, or the sized delete receives a different size
            // than was allocated.
            CryptoApi.CHashCrypto* memory = (CryptoApi.CHashCrypto*)NativeMethods.New(16uL);
            bool constructed = false;
            CryptoApi.CHashCrypto* instance;
            try
            {
                if (memory != null)
                {
                    instance = NativeMethods.HashCryptoConstruct(memory);
                }
                else
                {
                    // If allocation returned null the field is left null, and later calls pass a
                    // null native pointer through unchanged.
                    instance = null;
                }
                constructed = true;
            }
            finally
            {
                // constructed stays false only if HashCryptoConstruct throws, so the raw memory is
                // returned here and never reaches mHashCrypto; on success ownership passes to the
                // field.
                if (!constructed)
                {
                    NativeMethods.Delete((void*)memory, 16uL);
                }
            }
            mHashCrypto = instance;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Clears the field after freeing so a second Dispose call finds null and does nothing,
        /// rather than destructing the same memory twice.
        /// </summary>
        private unsafe void DestroyNative()
        {
            CryptoApi.CHashCrypto* current;
            current = mHashCrypto;
            if (current != null)
            {
                // The destructor must run before Delete releases the 16 bytes; reversing the two
                // would destruct freed memory.
                NativeMethods.HashCryptoDestruct(current);
                NativeMethods.Delete((void*)current, 16uL);
                mHashCrypto = null;
            }
        }

        private void FinalizeNative()
        {
            if (this != null)
            {
                ((IDisposable)this).Dispose();
            }
            GC.KeepAlive(this);
        }

        //
        // Summary:
        //     Initializes the CHashCrypto object using the specified hashing algorithm.
        //
        // Parameters:
        //   vHashAlg:
        //     The hashing algorithm to use.
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Initialize([MarshalAs(UnmanagedType.I4), In] EHashAlgorithm vHashAlg)
        {
            bool result;
            result = NativeMethods.HashCryptoInitialize(mHashCrypto, (CryptoApi.EHashAlgorithm)vHashAlg);
            GC.KeepAlive(this);
            return result;
        }

        //
        // Summary:
        //     Closes the CHashCrypto object.
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Close()
        {
            bool result;
            result = NativeMethods.HashCryptoClose(mHashCrypto);
            GC.KeepAlive(this);
            return result;
        }

        // Properties
        //
        // Summary:
        //     Gets a value indicating whether the instance is initialized or not.
        //
        // Returns:
        //     true if the instance is initialized; otherwise, false.
        public unsafe bool IsInitialized
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            bool b;
            b = NativeMethods.HashCryptoIsInitialized(mHashCrypto);
            GC.KeepAlive(this);
            return b;
        }
    }

        // Methods
        //
        // Summary:
        //     Hashes the provided byte input using the CHashCrypto object's settings and
        //     returns the output as a string.
        //
        // Parameters:
        //   vInput:
        //     The byte data to hash.
        //
        //   vCryptStringFormat:
        //     The format of the output string.
        //
        //   vBase64Format:
        //     The Base64 format of the output string (if Base64 encoding is used).
        //
        //   vOutput:
        //     When this method returns, contains the hashed output as a string.
        //
        // Returns:
        //     true if the method succeeds; otherwise, false.
        [return: MarshalAs(UnmanagedType.U1)]
        public bool HashBytes([In] byte[] vInput, [MarshalAs(UnmanagedType.I4), In] ECryptStringFormat vCryptStringFormat, [In] Nullable<EBase64Format> vBase64Format, out string? vOutput)
        {
            byte[]? dst;
            bool flag;
            dst = null;
            vOutput = null;
            // The raw digest is produced first, and conversion to text runs only when hashing
            // succeeded; on failure vOutput stays null.
            flag = HashBytes(vInput, out dst);
            if (flag)
            {
                // vBase64Format is passed on as given and is meant to apply only when the format
                // asks for Base64.
                flag = BytesToString(dst, vCryptStringFormat, vBase64Format, out vOutput);
            }
            GC.KeepAlive(this);
            return flag;
        }

        //
        // Summary:
        //     Hashes the provided string input using the CHashCrypto object's settings and
        //     returns the output as a string.
        //
        // Parameters:
        //   vInput:
        //     The string data to hash.
        //
        //   vCryptStringFormat:
        //     The format of the output string.
        //
        //   vBase64Format:
        //     The Base64 format of the output string (if Base64 encoding is used).
        //
        //   vOutput:
        //     When this method returns, contains the hashed output as a string.
        //
        // Returns:
        //     true if the method succeeds; otherwise, false.
        [return: MarshalAs(UnmanagedType.U1)]
        public bool HashString([In] string vInput, [MarshalAs(UnmanagedType.I4), In] ECryptStringFormat vCryptStringFormat, [In] Nullable<EBase64Format> vBase64Format, out string? vOutput)
        {
            byte[]? dst;
            bool flag;
            dst = null;
            vOutput = null;
            // Hashes the string through the byte overload of HashString, then formats the digest
            // the same way as HashBytes.
            flag = HashString(vInput, out dst);
            if (flag)
            {
                flag = BytesToString(dst, vCryptStringFormat, vBase64Format, out vOutput);
            }
            GC.KeepAlive(this);
            return flag;
        }

        //
        // Summary:
        //     Executes application-defined tasks associated with freeing, releasing, or
        //     resetting unmanaged resources.
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DestroyNative();
            }
            else
            {
                FinalizeNative();
            }
        }

        //
        // Summary:
        //     Releases all resources used by this instance.
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }


    public class MixedCrypto : IDisposable
    {
        // Fields
        private unsafe CryptoApi.CMixedCrypto* mMixedCrypto;

        // Methods
        //
        // Summary:
        //     Initializes a new instance of the MixedCrypto class.
        public unsafe MixedCrypto()
        {
            // CMixedCrypto takes 96 bytes; the same figure must be used in the failure path and in
            // DestroyNative.
            CryptoApi.CMixedCrypto* memory = (CryptoApi.CMixedCrypto*)NativeMethods.New(96uL);
            bool constructed = false;
            CryptoApi.CMixedCrypto* instance;
            try
            {
                if (memory != null)
                {
                    instance = NativeMethods.MixedCryptoConstruct(memory);
                }
                else
                {
                    instance = null;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    NativeMethods.Delete((void*)memory, 96uL);
                }
            }
            mMixedCrypto = instance;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Idempotent: the null check and the reset to null let Dispose run any number of times.
        /// </summary>
        private unsafe void DestroyNative()
        {
            CryptoApi.CMixedCrypto* current;
            current = mMixedCrypto;
            if (current != null)
            {
                NativeMethods.MixedCryptoDestruct(current);
                NativeMethods.Delete((void*)current, 96uL);
                mMixedCrypto = null;
            }
        }

        private void FinalizeNative()
        {
            if (this != null)
            {
                ((IDisposable)this).Dispose();
            }
            GC.KeepAlive(this);
        }

        //
        // Summary:
        //     Sets the cipher mode and optional mode-specific bits for the CMixedCrypto object.
        //
        // Parameters:
        //   vCipherMode:
        //     The cipher mode to be set.
        //
        //   vModeBits:
        //     Mode-specific bits.
        public unsafe void SetCipherMode([MarshalAs(UnmanagedType.I4), In] ECipherMode vCipherMode, [In] uint vModeBits)
        {
            // Checks the native pointer before use, so a disposed instance is caught before the
            // native call.
            HDisposedException.Check(this, mMixedCrypto);
            NativeMethods.MixedCryptoSetCipherMode(mMixedCrypto, (CryptoApi.ECipherMode)vCipherMode, vModeBits);
            GC.KeepAlive(this);
        }

        //
        // Summary:
        //     Sets the cipher mode for the CMixedCrypto object.
        //
        // Parameters:
        //   vCipherMode:
        //     The cipher mode to be set.
        public unsafe void SetCipherMode([MarshalAs(UnmanagedType.I4), In] ECipherMode vCipherMode)
        {
            HDisposedException.Check(this, mMixedCrypto);
            NativeMethods.MixedCryptoSetCipherMode(mMixedCrypto, (CryptoApi.ECipherMode)vCipherMode);
            GC.KeepAlive(this);
        }

        // Properties
        //
        // Summary:
        //     Gets a value indicating whether the instance is initialized or not.
        //
        // Returns:
        //     true if the instance is initialized; otherwise, false.
        public unsafe bool IsInitialized
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            bool b;
            b = NativeMethods.MixedCryptoIsInitialized(mMixedCrypto);
            GC.KeepAlive(this);
            return b;
        }
    }

        //
        // Summary:
        //     Executes application-defined tasks associated with freeing, releasing, or
        //     resetting unmanaged resources.
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DestroyNative();
            }
            else
            {
                FinalizeNative();
            }
        }

        //
        // Summary:
        //     Releases all resources used by this instance.
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }


    public class StringSymCrypto : IDisposable
    {
        // Fields
        private unsafe CryptoApi.CStringSymCrypto* mStringSymCrypto;

        // Methods
        //
        // Summary:
        //     Initializes a new instance of the StringSymCrypto class.
        public unsafe StringSymCrypto()
        {
            // CStringSymCrypto takes 48 bytes; keep this in step with both Delete calls.
            CryptoApi.CStringSymCrypto* memory = (CryptoApi.CStringSymCrypto*)NativeMethods.New(48uL);
            bool constructed = false;
            CryptoApi.CStringSymCrypto* instance;
            try
            {
                if (memory != null)
                {
                    instance = NativeMethods.StringSymCryptoConstruct(memory);
                }
                else
                {
                    instance = null;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    NativeMethods.Delete((void*)memory, 48uL);
                }
            }
            mStringSymCrypto = instance;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Idempotent release; after the first call mStringSymCrypto is null and later calls return
        /// at once.
        /// </summary>
        private unsafe void DestroyNative()
        {
            CryptoApi.CStringSymCrypto* current;
            current = mStringSymCrypto;
            if (current != null)
            {
                NativeMethods.StringSymCryptoDestruct(current);
                NativeMethods.Delete((void*)current, 48uL);
                mStringSymCrypto = null;
            }
        }

        private void FinalizeNative()
        {
            if (this != null)
            {
                ((IDisposable)this).Dispose();
            }
            GC.KeepAlive(this);
        }

        //
        // Summary:
        //     Sets the cipher mode and optional mode-specific bits for the CStringSymCrypto
        //     object.
        //
        // Parameters:
        //   vCipherMode:
        //     The cipher mode to be set.
        //
        //   vModeBits:
        //     Mode-specific bits.
        //
        // Returns:
        //     true if the method is successful; otherwise, false.
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetCipherMode([MarshalAs(UnmanagedType.I4), In] ECipherMode vCipherMode, [In] uint vModeBits)
        {
            HDisposedException.Check(this, mStringSymCrypto);
            bool result;
            result = NativeMethods.StringSymCryptoSetCipherMode(mStringSymCrypto, (CryptoApi.ECipherMode)vCipherMode, vModeBits);
            GC.KeepAlive(this);
            return result;
        }

        //
        // Summary:
        //     Sets the cipher mode for the CStringSymCrypto object.
        //
        // Parameters:
        //   vCipherMode:
        //     The cipher mode to be set.
        //
        // Returns:
        //     true if the method is successful; otherwise, false.
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetCipherMode([MarshalAs(UnmanagedType.I4), In] ECipherMode vCipherMode)
        {
            HDisposedException.Check(this, mStringSymCrypto);
            bool result;
            result = NativeMethods.StringSymCryptoSetCipherMode(mStringSymCrypto, (CryptoApi.ECipherMode)vCipherMode);
            GC.KeepAlive(this);
            return result;
        }

        // Properties
        //
        // Summary:
        //     Gets a value indicating whether the instance is initialized or not.
        //
        // Returns:
        //     true if the instance is initialized; otherwise, false.
        public unsafe bool IsInitialized
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            bool b;
            b = NativeMethods.StringSymCryptoIsInitialized(mStringSymCrypto);
            GC.KeepAlive(this);
            return b;
        }
    }

        //
        // Summary:
        //     Gets the block size used by the encryption algorithm.
        //
        // Returns:
        //     The block size used by the encryption algorithm.
        public unsafe uint BlockSize
    {
        get
        {
            int value;
            // The native getter returns a pointer to an int; the value is read through that
            // pointer and then widened to uint.
            value = *(int*)NativeMethods.StringSymCryptoBlockSize(
                mStringSymCrypto);
            GC.KeepAlive(this);
            return (uint)value;
        }
    }

        //
        // Summary:
        //     Executes application-defined tasks associated with freeing, releasing, or
        //     resetting unmanaged resources.
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DestroyNative();
            }
            else
            {
                FinalizeNative();
            }
        }

        //
        // Summary:
        //     Releases all resources used by this instance.
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }


    public partial class SymmetricCrypto : IDisposable
    {
        // Fields
        private unsafe CryptoApi.CSymmetricCrypto* mSymmetricCrypto;

        // Methods
        private void FinalizeNative()
        {
            if (this != null)
            {
                ((IDisposable)this).Dispose();
            }
            GC.KeepAlive(this);
        }

        //
        // Summary:
        //     Sets the cipher mode and optional mode-specific bits for the CSymmetricCrypto
        //     object.
        //
        // Parameters:
        //   vCipherMode:
        //     The cipher mode to be set.
        //
        //   vModeBits:
        //     Mode-specific bits.
        //
        // Returns:
        //     true if the method is successful; otherwise, false.
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetCipherMode([MarshalAs(UnmanagedType.I4), In] ECipherMode vCipherMode, [In] uint vModeBits)
        {
            HDisposedException.Check(this, mSymmetricCrypto);
            bool result;
            result = NativeMethods.SymmetricCryptoSetCipherMode(mSymmetricCrypto, (CryptoApi.ECipherMode)vCipherMode, vModeBits);
            GC.KeepAlive(this);
            return result;
        }

        //
        // Summary:
        //     Sets the cipher mode for the CSymmetricCrypto object.
        //
        // Parameters:
        //   vCipherMode:
        //     The cipher mode to be set.
        //
        // Returns:
        //     true if the method is successful; otherwise, false.
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetCipherMode([MarshalAs(UnmanagedType.I4), In] ECipherMode vCipherMode)
        {
            HDisposedException.Check(this, mSymmetricCrypto);
            bool result;
            result = NativeMethods.SymmetricCryptoSetCipherMode(mSymmetricCrypto, (CryptoApi.ECipherMode)vCipherMode);
            GC.KeepAlive(this);
            return result;
        }

        // Properties
        //
        // Summary:
        //     Gets a value indicating whether the instance is initialized or not.
        //
        // Returns:
        //     true if the instance is initialized; otherwise, false.
        public unsafe bool IsInitialized
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            bool b;
            b = NativeMethods.SymmetricCryptoIsInitialized(mSymmetricCrypto);
            GC.KeepAlive(this);
            return b;
        }
    }

        //
        // Summary:
        //     Gets the block size used by the encryption algorithm.
        //
        // Returns:
        //     The block size used by the encryption algorithm.
        public unsafe uint BlockSize
    {
        get
        {
            int value;
            // The symmetric object is read through its CBlockCryptoBase view, so this pointer cast
            // relies on the native class layout.
            value = *(int*)NativeMethods.BlockCryptoBaseBlockSize((CryptoApi.CBlockCryptoBase*)
                mSymmetricCrypto);
            GC.KeepAlive(this);
            return (uint)value;
        }
    }

        //
        // Summary:
        //     Executes application-defined tasks associated with freeing, releasing, or
        //     resetting unmanaged resources.
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DestroyNative();
            }
            else
            {
                FinalizeNative();
            }
        }

        //
        // Summary:
        //     Releases all resources used by this instance.
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
namespace CrtImplementationDetails
{
    [Serializable]
    internal class Exception : System.Exception
    {
        // Methods
        protected Exception(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public Exception(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }
}
namespace CrtImplementationDetails
{
    [Serializable]
    internal class ModuleLoadException : System.Exception
    {
        // Fields
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        // Methods
        protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ModuleLoadException(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        public ModuleLoadException(string message) : base(message)
        {
        }
    }
}
namespace CrtImplementationDetails
{
    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        // Fields
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        /// <summary>
        /// Holds a second exception that was raised while the first load failure was being handled.
        /// </summary>
        private System.Exception nestedException;

        // Methods
        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Reads back the value stored under "NestedException" by GetObjectData; the key and
            // type must stay the same on both sides.
            NestedException = (System.Exception)info.GetValue("NestedException", typeof(System.Exception));
            GC.KeepAlive(this);
        }

        public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException) : base(message, innerException)
        {
            NestedException = nestedException;
        }

        public System.Exception NestedException
        {
            get
            {
                return nestedException;
            }
            set
            {
                nestedException = value;
            }
        }

        /// <summary>
        /// Builds a text that shows the type and message, then the primary (inner) exception and
        /// the nested one, each between start and end markers; a missing part becomes an empty
        /// string.
        /// </summary>
        public override string ToString()
        {
            string nestedText;
            string primaryText;
            string message;
            if (InnerException != null)
            {
                primaryText = InnerException.ToString();
            }
            else
            {
                primaryText = string.Empty;
            }
            if (NestedException != null)
            {
                nestedText = NestedException.ToString();
            }
            else
            {
                nestedText = string.Empty;
            }
            if (Message != null)
            {
                message = Message;
            }
            else
            {
                message = string.Empty;
            }
            string text = String.Format(formatString, GetType(), message, primaryText, nestedText);
            GC.KeepAlive(this);
            return text;
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first so that the nested exception is added to the same
            // SerializationInfo as the standard fields.
            base.GetObjectData(info, context);
            info.AddValue("NestedException", NestedException, typeof(System.Exception));
            GC.KeepAlive(this);
        }
    }
}
namespace CrtImplementationDetails
{
    /// <summary>
    /// Process-wide stack of cleanup handlers, run when the application domain unloads or the
    /// process exits.
    /// </summary>
    internal class ModuleUninitializer : Stack
    {
        // Fields
        //
        // Summary:
        //     Synchronizes modifications to the stack.
        private static object @lock;
        internal static ModuleUninitializer _ModuleUninitializer;
        
        // Methods
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool flag;
            flag = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // The lock is taken inside try with a ref flag, so it is released only if it was
                // actually acquired, even when an asynchronous exception interrupts the call.
                Monitor.Enter(@lock, ref flag);
                // Prepares the handler ahead of time so it can be called inside a constrained
                // region at shutdown without needing compilation.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (flag)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler eventHandler;
            eventHandler = new EventHandler(SingletonDomainUnload);
            // Hooking both events means cleanup runs on domain unload and on process exit; the
            // handlers are invoked on each event that is raised.
            AppDomain.CurrentDomain.DomainUnload += eventHandler;
            AppDomain.CurrentDomain.ProcessExit += eventHandler;
        }

        [PrePrepareMethod, SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            IEnumerator enumerator;
            IDisposable disposable;
            bool flag;
            flag = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref flag);
                enumerator = GetEnumerator();
                try
                {
                    // A Stack enumerates newest first, so handlers run in the reverse of their
                    // registration order.
                    while (enumerator.MoveNext())
                    {
                        ((EventHandler)(enumerator.Current)).Invoke(source, arguments);
                    }
                }
                finally
                {
                    disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            finally
            {
                if (flag)
                {
                    Monitor.Exit(@lock);
                }
            }
        }
    }
}
namespace CrtImplementationDetails
{
    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : System.Exception
    {
        // Methods
        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public OpenMPWithMultipleAppdomainsException()
        {
        }
    }
}
