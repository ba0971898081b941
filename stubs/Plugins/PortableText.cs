// Replacement for Portable.Text: its Encoding hands on to System.Text.Encoding.
namespace Portable.Text
{
    public static class Encoding
    {
        public static System.Text.Encoding ASCII => System.Text.Encoding.ASCII;
    }
}
