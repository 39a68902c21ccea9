using System.Windows.Forms;
using Grand;
using Etable;
using Lorvinia;


namespace Bridge
{
    public class Extension
    {
        /// <summary>
        /// Entry point marked with Snow.LoadingEvent; the body does nothing.
        /// </summary>
        [Snow.LoadingEvent]
        public static void Loading(object tool)
        {

        }
    }
}
