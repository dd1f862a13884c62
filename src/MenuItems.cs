/*
 * Plain data class with one settable string property, OptionName, which starts out null.
 */
namespace ZenleRo
{
    public class MenuItems
    {
        public string OptionName
        {
            get;
            set;
        }
    }
}
