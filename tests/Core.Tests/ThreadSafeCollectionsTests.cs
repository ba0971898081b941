using System.Linq;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.ThreadsafeCollections;
using Xunit;

namespace Core.Tests
{
    public class ThreadSafeCollectionsTests
    {
        [Fact]
        public void TheyRoundTripThroughTheJsonTheModelsAreStoredIn()
        {
            var serializer = new SerializationHelper();
            var list = new ThreadSafeList<int> { 1, 2 };
            var dictionary = new ThreadSafeDictionary<long, bool> { { 4, true }, { 9, false } };

            Assert.Equal("[1,2]", serializer.SerializeObject(list));
            Assert.Equal(list, serializer.DeserializeObject<ThreadSafeList<int>>(serializer.SerializeObject(list)));
            var back = serializer.DeserializeObject<ThreadSafeDictionary<long, bool>>(serializer.SerializeObject(dictionary));
            Assert.Equal(dictionary.OrderBy(kv => kv.Key), back.OrderBy(kv => kv.Key));
        }

        [Fact]
        public void ThreadsMayWriteWhileOthersEnumerate()
        {
            var list = new ThreadSafeList<int>();
            var dictionary = new ThreadSafeDictionary<int, int>();
            Parallel.For(0, 2000, i =>
            {
                list.Add(i);
                dictionary[i] = i;
                Assert.True(list.Count(x => x >= 0) > 0);
                Assert.True(dictionary.Sum(kv => 1) > 0);
            });

            Assert.Equal(2000, list.Count);
            Assert.Equal(2000, dictionary.Count);
            Assert.Equal(Enumerable.Range(0, 2000), list.OrderBy(x => x));
        }
    }
}
