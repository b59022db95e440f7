namespace Tao.Models
{
    /// <summary>
    /// An option list entry: Key is the stored value, Value the text shown.
    /// </summary>
    public class KeyValueModel
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
