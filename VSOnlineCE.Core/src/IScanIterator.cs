/*
 * Two-way cursor over card scans, with first/last checks and a reset.
 */
using VSOnlineCE.Data;

namespace VSOnlineCE.Core
{
    public interface IScanIterator
    {
        bool IsFirst { get; }

        bool IsLast { get; }

        CardScan Current { get; }

        bool MovePrev();

        bool MoveNext();

        void Reset();
    }
}
