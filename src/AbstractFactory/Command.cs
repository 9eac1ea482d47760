namespace ObsaTec.AbstractFactory
{
    /// <summary>
    /// A command run on one device: the caller prints the header, runs it, then prints the
    /// results, all to the device's report.
    /// </summary>
    public interface ICommand
    {
        void PrintHeader();
        void Run();
        void PrintResults();
    }

    /// <summary>
    /// Base of the command classes; each overrides the three steps it needs.
    /// </summary>
    public class Command : ICommand
    {
        public virtual void PrintHeader()
        {
        }

        public virtual void Run()
        {
        }

        public virtual void PrintResults()
        {
        }
    }
}
