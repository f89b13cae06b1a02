// The program's pictures, sounds and texts. The pictures are blank and the sounds silent:
// placeholders for the art, which is not here.
using System.Drawing;

namespace VSOnlineCE.Properties
{
    /// <summary>
    /// Every property builds a new object on each read: either a new Bitmap, which the caller owns
    /// and may dispose, or a new byte array.
    /// </summary>
    internal static class Resources
    {
        internal static string MemberEditForm_InvalidValueText
        {
            get { return "Please enter the name and the licence ID."; }
        }

        internal static string MemberEditForm_InvalidValueCaption
        {
            get { return "Member Editor"; }
        }

        /// <summary>
        /// Each picture is a square with the given side in pixels: 32 for the large icons, 16 for
        /// comment_edit and user_add.
        /// </summary>
        internal static Bitmap home { get { return Blank(32); } }
        internal static Bitmap minus_32x32 { get { return Blank(32); } }
        internal static Bitmap plus_32x32 { get { return Blank(32); } }
        internal static Bitmap close_32 { get { return Blank(32); } }
        internal static Bitmap apply_32 { get { return Blank(32); } }
        internal static Bitmap comment_edit { get { return Blank(16); } }
        internal static Bitmap user_add { get { return Blank(16); } }
        internal static Bitmap online_32 { get { return Blank(32); } }
        internal static Bitmap offline_32 { get { return Blank(32); } }
        internal static Bitmap Info_32x32_72 { get { return Blank(32); } }

        internal static byte[] age { get { return Silence(); } }
        internal static byte[] expired { get { return Silence(); } }
        internal static byte[] exclam { get { return Silence(); } }

        private static Bitmap Blank(int size)
        {
            return new Bitmap(size, size);
        }

        /// <summary>
        /// A WAV file of 0.1 s of silence, 8 kHz, 8-bit mono.
        /// </summary>
        private static byte[] Silence()
        {
            // 8000 samples a second for 0.1 s gives 800. At one byte a sample, this is also the
            // data chunk's length in bytes.
            const int samples = 800;
            var wav = new System.IO.MemoryStream();
            var writer = new System.IO.BinaryWriter(wav);
            writer.Write(System.Text.Encoding.ASCII.GetBytes("RIFF"));
            // The RIFF size counts everything after this field. The 4 bytes of "WAVE", the 24-byte
            // fmt chunk with its header and the 8-byte data header make 36; adding 800 sample
            // bytes gives 836, so the whole file is 844 bytes. BinaryWriter writes the int
            // little-endian, as RIFF requires.
            writer.Write(36 + samples);
            writer.Write(System.Text.Encoding.ASCII.GetBytes("WAVEfmt "));
            // The fmt chunk is 16 bytes long, with format 1 (integer PCM) and one channel.
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(8000);
            // The byte rate is 8000 samples × 1 channel × 1 byte; a block align of 1 byte and 8
            // bits per sample follow.
            writer.Write(8000);
            writer.Write((short)1);
            writer.Write((short)8);
            writer.Write(System.Text.Encoding.ASCII.GetBytes("data"));
            writer.Write(samples);
            for (int i = 0; i < samples; i++)
            {
                // 8-bit PCM is unsigned, so 128 is the centre line, which is silence; 0 would be a
                // full negative swing.
                writer.Write((byte)128);
            }
            return wav.ToArray();
        }
    }
}
