/*
 * Handler signature that receives a frame number and a frequency value.
 */
using ForcePlatform.Models;

namespace ForcePlatform
{
    public delegate void OnNewFrameInfo(int frameNumber, double frequency);
}
