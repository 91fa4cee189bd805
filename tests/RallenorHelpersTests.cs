/*
 * Checks ProgressHelper's step arithmetic, ActionReport's default and error messages, and the
 * string, date and exception extensions.
 */
using System;
using Rallenor;
using Xunit;

namespace Tests
{
    public class RallenorHelpersTests
    {
        [Fact]
        public void ProgressMovesInEqualStepsUpToTheMaximum()
        {
            // The range 0 to 100 in four steps gives a step of 25. The fifth move is held at the
            // maximum.
            var progress = new ProgressHelper(0, 100, 4);
            Assert.Equal(25, progress.Unity);
            Assert.Equal(new[] { 25, 50, 75, 100, 100 }, new[] { progress.MoveStepForward(), progress.MoveStepForward(),
                progress.MoveStepForward(), progress.MoveStepForward(), progress.MoveStepForward() });
            Assert.Equal(100, progress.CurrentStep);
        }

        [Fact]
        public void ProgressMovesSeveralSteps()
        {
            // Ten units over three steps does not divide evenly. Two steps give 16 and the third
            // reaches exactly 20, not 19, so the position is not built by adding a whole step of
            // 3.
            var progress = new ProgressHelper(10, 20, 3);
            Assert.Equal(16, progress.MoveSteps(2));
            Assert.Equal(20, progress.MoveSteps(1));
        }

        [Fact]
        public void ActionReportStartsAsSuccess()
        {
            var report = new ActionReport();
            Assert.False(report.HasError);
            Assert.Equal("عملیات با موفقیت انجام شد", report.Message);
        }

        [Fact]
        public void ActionReportKeepsTheErrorChain()
        {
            var report = new ActionReport();
            // OrginalMessage joins the messages of the whole chain, each followed by CRLF. Message
            // uses only the outer one: it drops the apostrophe and line break, turns each double
            // quote into a space and appends the fixed failure text.
            report.GetError(new InvalidOperationException("can't \"save\"\r\n", new Exception("disk full")));
            Assert.True(report.HasError);
            Assert.Equal("can't \"save\"\r\n\r\ndisk full\r\n", report.OrginalMessage);
            Assert.Equal("cant  save " + "عملیات با مشکل مواجه شد", report.Message);
        }

        [Fact]
        public void StringAndDateExtensions()
        {
            Assert.Equal(new DateTime(2020, 1, 2), "2020-01-02".ToNullableDate());
            Assert.Null("no date".ToNullableDate());
            Assert.Equal(new DateTime(2020, 1, 2), "2020-01-02".ToDate(null));
            // Given null and unparsable text, ToDate falls back to the current time.
            Assert.True((DateTime.Now - "no date".ToDate(null)).Duration() < TimeSpan.FromMinutes(1));
            Assert.Equal("", ((Exception)null).CompleteMessage());
            Assert.Equal("a\r\n", new Exception("a").CompleteMessage());
            // Whitespace and null count as empty, so IfEmpty replaces a space and tab but keeps x.
            Assert.True("  ".IsEmpty() && ((string)null).IsEmpty());
            Assert.False(" a ".IsEmpty());
            Assert.Equal("alt", " \t".IfEmpty("alt"));
            Assert.Equal("x", "x".IfEmpty("alt"));
        }
    }
}
