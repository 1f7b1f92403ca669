using System;
using System.Runtime.Serialization;

namespace ModuleSupport
{
    /// <summary>Represents an error that occurs when a GalriRio C++ module fails to load at runtime.</summary>
    [Serializable]
    internal class ModuleLoadException : Exception
    {
        /// <summary>Constructs a ModuleLoadException from a serialization context.</summary>
        /// <param name="info">A SerializationInfo containing the serialized exception data.</param>
        /// <param name="context">A StreamingContext that specifies the destination so-as to sensibly interpret the serialized exception data.</param>
        protected ModuleLoadException(SerializationInfo info, StreamingContext context)
                : base(info,context) { }

        /// <summary>
        /// Fixed message text for failures that occur while an earlier module-load error is already
        /// being handled.
        /// </summary>
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        /// <summary>Constructs a ModuleLoadException from a message and an inner exception.</summary>
        /// <param name="message">The message describing the exception.</param>
        /// <param name="innerException">The exception that is a cause of, or part of the context of, this exception.</param>
        public ModuleLoadException(String message, Exception innerException)
            : base(message, innerException) { }

        /// <summary>Constructs a ModuleLoadException from a message.</summary>
        /// <param name="message">The message describing the exception.</param>
        public ModuleLoadException(String message)
            : base(message) { }
    }

    /// <summary>Represents an error that occurs after a primary error caused a GalriRio C++ module to fail to load at runtime.</summary>
    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// Format arguments: {0} type, {1} message, {2} primary (inner) exception, {3} nested
        /// exception text.
        /// </summary>
        const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        /// <summary>Constructs a ModuleLoadExceptionHandlerException from a serialization context.</summary>
        /// <param name="info">A SerializationInfo containing the serialized exception data.</param>
        /// <param name="context">A StreamingContext that specifies the destination so-as to sensibly interpret the serialized exception data.</param>
        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            // Reads back the value stored under the same key in GetObjectData; renaming the key
            // breaks round-tripping.
            this.NestedException = (Exception)(info.GetValue("NestedException", typeof(Exception)));
        }

        /// <summary>Constructs a ModuleLoadExceptionHandlerException from a message an inner exception and a nested exception.</summary>
        /// <param name="message">The message describing the exception.</param>
        /// <param name="innerException">The exception that is a cause of, or part of the context of, this exception.</param>
        /// <param name="nestedException">The exception thrown by a failed exception handler, the behavior of which the exception handler was attempting to return control from when said handler threw this exception.</param>
        public ModuleLoadExceptionHandlerException(String message, Exception innerException, Exception nestedException)
            : base(message, innerException) {
            this.NestedException = nestedException;
        }

        Exception _NestedException;

        /// <summary>Gets or sets the <see cref="NestedException"/> of this <see cref="ModuleLoadExceptionHandlerException"/>.</summary>
        /// <returns>An <see cref="Exception"/> thrown by a failed exception handler, the behavior of which the exception handler was attempting to return control from when said handler threw this exception.</returns>
        public Exception NestedException
        {
            get { return _NestedException; }
            set { _NestedException = value; }
        }

        /// <summary>Returns a <see cref="String"/> representation of the current <see cref="ModuleLoadExceptionHandlerException"/>.</summary>
        /// <returns>A <see cref="String"/> representation of the current <see cref="ModuleLoadExceptionHandlerException"/>.</returns>
        public override string ToString()
        {
            // Missing exceptions appear as empty sections, not as the text "null".
            String nested = InnerException != null ? InnerException.ToString() : String.Empty;
            String nestedNested = NestedException != null ? NestedException.ToString() : String.Empty;
            return String.Format(
                formatString,
                GetType(),
                Message ?? String.Empty,
                nested ?? String.Empty,
                nestedNested ?? String.Empty);
        }

        /// <summary>Sets the SerializationInfo object with the <see cref="NestedException"/> and additional exception information.</summary>
        /// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The StreamingContext that contains contextual information about the source or the destination.</param>
        /// <exception cref="ArgumentNullException">The info parameter is a null reference.</exception>
        /// <PermissionSet>
        ///     <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="SerializationFormatter"/>
        /// </PermissionSet>
        [System.Security.SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data is written first, then the extra field that the serialization constructor
            // reads back.
            base.GetObjectData(info, context);
            info.AddValue("NestedException", NestedException, typeof(Exception));
        }
    }
}
