/*
 * Describes one fixed-width field of a barcode layout: its name, its width in characters, an
 * optional description and an optional converter function.
 */
namespace SELVARIA.CAC
{
    public class Element
    {
        private string _name;
        private string _description;
        private int _size;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public int Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public BaseCacPaser.Func Converter { get; set; }
    }
}
