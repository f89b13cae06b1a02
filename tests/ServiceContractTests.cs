// VSWebService.Core: the rules the service contract carries.
using System;
using VSWebService.Core;
using Xunit;

namespace VSOnlineCE.Tests
{
    public class ServiceContractTests
    {
        [Fact]
        public void StatusesMapToTheirTextsAndANewResponseIsTheUnknownError()
        {
            Assert.Equal(StatusNames.SubscriptionExpired, AuthorizeStatus.SubscriptionExpired.ToStatusName());
            Assert.Equal(StatusNames.AccessDenied, AuthorizeStatus.AccessDenied.ToStatusName());
            Assert.Equal(StatusNames.Success, AuthorizeStatus.Success.ToStatusName());
            // Any value outside the defined statuses, such as 99, must map to the Unknown text
            // rather than throw.
            Assert.Equal(StatusNames.Unknown, ((AuthorizeStatus)99).ToStatusName());
            // A freshly built Response must report the Unknown text until a status is set.
            Assert.Equal(StatusNames.Unknown, new Response().Status);
        }

        [Fact]
        public void CounterChangesTravelAsZeroAndOne()
        {
            // The numbers are pinned because the change type travels as 0 or 1, so reordering the
            // enum would break callers.
            Assert.Equal(0, (int)TotalCounterChangeType.Decrement);
            Assert.Equal(1, (int)TotalCounterChangeType.Increment);
            // Decrement is the zero value, so a request with no ChangeType set means Decrement.
            Assert.Equal(TotalCounterChangeType.Decrement, new TotalCounterRequest().ChangeType);
        }
    }
}
