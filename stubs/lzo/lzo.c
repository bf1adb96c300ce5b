/* Stand-in for lzo.dll, the LZO library that DataReceiver's Lzo class binds (Cdecl).
 * It exports the five names Lzo.cs calls and hands the work on to Debian's liblzo2
 * (package liblzo2-dev): LZO1Z compression through lzo1z_999_compress, decompression through
 * lzo1z_decompress_safe. Built by 003_DataReceiver/DataReceiver.csproj into liblzo.so beside
 * DataReceiver.dll; DataReceiver.dll.config maps "lzo.dll" to it for Mono. */
#include <stdlib.h>
#include <lzo/lzoconf.h>
/* This file defines its own lzo1z_decompress with the caller's int lengths; keep the header's
 * declaration of liblzo2's one out of the way. */
#define lzo1z_decompress liblzo2_lzo1z_decompress
#include <lzo/lzo1z.h>
#undef lzo1z_decompress

/* Lzo's static constructor: 0 means the library is usable. */
int __lzo_init3(void)
{
    return lzo_init() == LZO_E_OK ? 0 : -1;
}

/* Static strings, which Lzo reads without freeing. */
const char *lzo_version_string(void)
{
    return (const char *) _lzo_version_string();
}

const char *lzo_version_date(void)
{
    return (const char *) _lzo_version_date();
}

/* The caller's lengths are 32-bit ints, so they are widened here; the compressor uses work
 * memory of its own, not the caller's wrkmem buffer. */
int lzo1z_1_compress(const unsigned char *src, int src_len, unsigned char *dst, int *dst_len, void *wrkmem)
{
    lzo_uint out_len = 0;
    void *work = malloc(LZO1Z_999_MEM_COMPRESS);
    int r;
    (void) wrkmem;
    if (work == NULL)
        return LZO_E_OUT_OF_MEMORY;
    r = lzo1z_999_compress(src, (lzo_uint) src_len, dst, &out_len, work);
    free(work);
    *dst_len = (int) out_len;
    return r;
}

/* *dst_len holds the room in dst on entry and the decompressed length on return; the safe
 * decompressor never writes past that room, whatever the input. */
int lzo1z_decompress(const unsigned char *src, int src_len, unsigned char *dst, int *dst_len, void *wrkmem)
{
    lzo_uint out_len = (lzo_uint) *dst_len;
    int r;
    (void) wrkmem;
    r = lzo1z_decompress_safe(src, (lzo_uint) src_len, dst, &out_len, NULL);
    *dst_len = (int) out_len;
    return r;
}
