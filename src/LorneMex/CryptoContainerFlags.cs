using System;

namespace LorneMex
{
    /// <summary>
    /// Flags enum, so values combine bitwise; new members need distinct powers of two.
    /// </summary>
    [Flags]
    internal enum CryptoContainerFlags
    {
        HasSalt = 1
    }
}
