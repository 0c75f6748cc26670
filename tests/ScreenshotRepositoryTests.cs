/*
 * Checks the events of ScreenshotRepository. Add raises ScreenshotAdded, Remove raises
 * ScreenshotRemoved, and SetLastToDoubleClick marks the last item as a double click. After Clear
 * the test's handlers no longer run.
 */
using System.Collections.Generic;

using Docu_Generator.Common.Model;

using Xunit;

namespace Docu_Generator.Common.Tests
{
    public class ScreenshotRepositoryTests
    {
        [Fact]
        public void AddRemoveAndDoubleClickRaiseTheirEventsAndClearDetachesTheHandlers()
        {
            var repository = ScreenshotRepository.Instance;
            repository.Clear();
            var events = new List<string>();
            repository.ScreenshotAdded += (sender, args) => events.Add("added " + ((ScreenshotArgs)args).Item.ButtonTitle);
            repository.ScreenshotRemoved += (sender, args) => events.Add("removed " + ((ScreenshotArgs)args).Item.ButtonTitle);

            var first = new ScreenshotItem { ButtonTitle = "First" };
            var second = new ScreenshotItem { ButtonTitle = "Second" };
            repository.Add(first);
            repository.Add(second);
            repository.SetLastToDoubleClick();
            repository.Remove(first);
            repository.Remove(first);

            // SetLastToDoubleClick shows up as a removal and re-add of Second; the second
            // Remove(first) raises nothing because first is already gone.
            Assert.Equal(new[] { "added First", "added Second", "removed Second", "added Second", "removed First" }, events);
            Assert.Equal(new[] { second }, repository.Items);
            Assert.Equal(ClickType.DoubleClcik, second.ItemClickType);
            Assert.Equal(ClickType.Click, first.ItemClickType);

            repository.Clear();
            repository.Add(first);
            // Still five events after Clear and Add, so the handlers were detached.
            Assert.Equal(5, events.Count);
            Assert.Equal(1, repository.Count);
            // Leaves the singleton empty for the next test.
            repository.Clear();
        }
    }
}
