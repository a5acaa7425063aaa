using System.Drawing;

namespace WellaVio.Forms.NewForms
{
    /// <summary>
    /// The untyped face of Command&lt;T&gt;, so commands for different item types can be listed together.
    /// </summary>
    public interface ICommand
    {
        string KEY { get; set; }
        string Name { get; set; }
        Icon Icon { get; set; }
        Result Execute(object obj);
        bool CheckCanRun(object obj);
        bool CheckVisivel(object obj);
    }

    /// <summary>
    /// An input that a command first turns into the object it works on.
    /// </summary>
    public interface ICanBeConverted
    {
        object Convert();
    }
}
