/*
 * Counter contract: a total plus age OK and fail counts, raising or lowering the total by one, and
 * three level checks on it.
 */
namespace VSOnlineCE.Core
{
    public interface IStatistics
    {
        int TotalCounts { get; }

        int OKAgeCounts { get; }

        int FailAgeCounts { get; }

        void IncrementTotal();

        void DecrementTotal();

        bool IsHighTotalLevel();

        bool IsMiddleTotalLevel();

        bool IsLowTotalLevel();
    }
}
