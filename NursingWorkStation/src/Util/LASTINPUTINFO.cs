/*
 * Two unsigned 32-bit fields in declared order, size then time, as in Win32 LASTINPUTINFO.
 */
namespace NursingWorkStation.Util
{
    internal struct LASTINPUTINFO
    {
        public uint cbSize;
        public uint dwTime;
    }
}
