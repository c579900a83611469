/*
 * Declares WebP decoding state values and two plain structs holding native pointers: an opaque
 * animation-decoder handle, and a data pointer with its size.
 */
using System;

namespace Zaldato.CommonHelper
{
    enum DecState : int
    {
        STATE_WEBP_HEADER = 0,
        STATE_VP8_HEADER,
        STATE_VP8_PARTS0,
        STATE_VP8_DATA,
        STATE_VP8L_HEADER,
        STATE_VP8L_DATA,
        STATE_DONE,
        STATE_ERROR
    }

    public struct WebPAnimDecoder
    {
        public IntPtr decoder;
    }

    public struct WebPData
    {
        public IntPtr data;
        public nuint size;
    }
}
