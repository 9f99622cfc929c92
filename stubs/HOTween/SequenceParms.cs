// Stand-in for HOTween (Holoville): the settings of a Sequence (its loops).
namespace Holoville.HOTween
{
    /// <summary>
    /// Settings of a Sequence, written by chained calls.
    /// </summary>
    public class SequenceParms
    {
        internal int LoopCount = 1;

        /// <summary>
        /// Number of times the sequence plays; -1 plays it until it is killed.
        /// </summary>
        public SequenceParms Loops(int loops)
        {
            LoopCount = loops;
            return this;
        }
    }
}
