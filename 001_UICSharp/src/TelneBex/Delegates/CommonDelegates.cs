/*
 * Declares a callback type that receives one on/off reverb flag.
 */
namespace TelneBex
{
    public delegate void ReverbStateDelegate(bool bState);
}
