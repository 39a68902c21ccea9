using System;

namespace Snow
{
    /// <summary>
    /// Marks a UserControl the main window lists as a tool panel (ControlName, ImageName; IsOutBook
    /// keeps it off the book). Also the hub through which parts reach the host: Command and
    /// CreatorEntity are set by the main window.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SnowAttribute : Attribute
    {
        public static Func<string, object, object> Command;

        public static Func<string, object[], Entity> CreatorEntity;

        public string ControlName { get; set; }

        public string ImageName { get; set; }

        public bool IsOutBook { get; set; }
    }

    /// <summary>
    /// Marks a method the main window calls with itself once the part is loaded.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class LoadingEvent : Attribute
    {
    }
}
