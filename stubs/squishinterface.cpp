// Stand-in for the native squishinterface library: exports CompressImage and hands the work on
// to Debian's libsquish 1.15, mapping SquishFlags' older layout onto libsquish's flags.
#include <squish.h>

extern "C" void CompressImage(unsigned char* rgba, int width, int height, unsigned char* blocks, int flags)
{
    int squishFlags = flags & (squish::kDxt1 | squish::kDxt3 | squish::kDxt5
        | squish::kWeightColourByAlpha | squish::kColourIterativeClusterFit);
    if (flags & (1 << 3)) squishFlags |= squish::kColourClusterFit;
    if (flags & (1 << 4)) squishFlags |= squish::kColourRangeFit;
    // Perceptual is the default metric; kColourMetricUniform (1 << 6) is libsquish's null metric.
    float perceptual[3] = { 0.2126f, 0.7152f, 0.0722f };
    squish::CompressImage(rgba, width, height, blocks, squishFlags, (flags & (1 << 6)) ? nullptr : perceptual);
}
