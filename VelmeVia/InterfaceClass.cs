/*
 * Holds an internal class whose only constructor takes no arguments and does nothing.
 */
namespace VelmeVia
{
    internal class InterfaceClass

    {
        public InterfaceClass()
        {
            
        }
    }
}
