/*
 * Each test builds its own objects and checks the library only through public calls and their
 * results, so the tests share no state and can run in any order.
 */
using System.Collections.Generic;
using System.ComponentModel;
using dordeDex.Common.Entity;
using dordeDex.Utils;
using Xunit;

namespace dordeDex.Tests
{
    /// <summary>
    /// The library's plain jobs: property copying, LZW, Huffman node order, the strategy context and
    /// change notification.
    /// </summary>
    public class UtilsTests
    {
        public class Book
        {
            public int Id { get; set; }
            public string Title { get; set; }
        }

        public class BookOrm
        {
            public int Id { get; set; }
            public string BookTitle { get; set; }
        }

        [Fact]
        public void CopyPropCopiesThroughTheMapBothWaysAndBySharedNames()
        {
            // Keys are Book property names and values are BookOrm names. The same map serves both
            // directions, as the second call reading BookOrm into Book shows.
            Dictionary<string, string> map = new Dictionary<string, string> { { "Id", "Id" }, { "Title", "BookTitle" } };
            BookOrm orm = new BookOrm();
            EntityPropHelper<Book, BookOrm>.CopyProp(new Book { Id = 4, Title = "Dune" }, orm, map);
            Assert.Equal(4, orm.Id);
            Assert.Equal("Dune", orm.BookTitle);

            Book back = new Book();
            EntityPropHelper<Book, BookOrm>.CopyProp(new BookOrm { Id = 5, BookTitle = "Emma" }, back, map);
            Assert.Equal(5, back.Id);
            Assert.Equal("Emma", back.Title);

            BookOrm byName = new BookOrm();
            // With a name list only Id is copied. Title has no same-named property on BookOrm, so
            // BookTitle stays null.
            EntityPropHelper<Book, BookOrm>.CopyProp(new Book { Id = 6, Title = "Ulysses" }, byName, new List<string> { "Id" });
            Assert.Equal(6, byName.Id);
            Assert.Null(byName.BookTitle);
        }

        [Fact]
        public void LzwGivesTheKnownCodesFromEachBaseTableAndDecodesBack()
        {
            LZW lzw = new LZW(new Dictionary<string, int> { { "A", 1 }, { "B", 2 } });
            // Trace: A emits 1 and adds AB as 3, B emits 2 and adds BA as 4, then AB emits 3. New
            // codes start after the highest base code, 2.
            Assert.Equal(new List<int> { 1, 2, 3 }, lzw.Compress("ABAB"));
            // AAAA compresses to 1, 3, 1: code 3 (AA) is emitted right after it is created, so the
            // decoder must rebuild it before its table holds it.
            foreach (string text in new[] { "ABAB", "AAAA" })
            {
                Assert.Equal(text, lzw.Decompress(lzw.Compress(text)));
            }

            // Byte keys 65 and 66 are the ASCII values of A and B, so this table gives the same
            // codes as the string table.
            Assert.Equal(new List<int> { 1, 2, 3 }, new LZW(new Dictionary<byte, int> { { 65, 1 }, { 66, 2 } }).Compress("ABAB"));
            LZW noTable = new LZW();
            // With no table, each char is its own code, so the first added code is char.MaxValue +
            // 1, which is 65536.
            Assert.Equal(new List<int> { 'A', 'B', char.MaxValue + 1 }, noTable.Compress("ABAB"));
            Assert.Equal("ABC字ABC字", noTable.Decompress(noTable.Compress("ABC字ABC字")));
        }

        [Fact]
        public void NodesSortHeaviestFirst()
        {
            List<Node> nodes = new List<Node> { new Node(3, 'a'), new Node(7, 'b'), new Node(5, 'c') };
            // The expected order b, c, a matches the first constructor argument sorted descending:
            // 7, 5, 3.
            nodes.Sort();
            Assert.Equal("bca", new string(nodes.ConvertAll(n => n.Key).ToArray()));
        }

        private class CountingStrategy : IStrategy
        {
            public int Runs;

            public void DoJob()
            {
                Runs++;
            }
        }

        [Fact]
        public void ContextInvokeRunsTheStrategy()
        {
            CountingStrategy strategy = new CountingStrategy();
            new Context(strategy).Invoke();
            Assert.Equal(1, strategy.Runs);
        }

        private class Person : BindableBase
        {
            private string name;

            public string Name
            {
                get { return name; }
                set { SetProperty(ref name, value); }
            }
        }

        [Fact]
        public void SetPropertyRaisesOnlyOnChange()
        {
            Person person = new Person();
            List<string> raised = new List<string>();
            person.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);
            person.Name = "Ann";
            // Assigning an equal value must raise nothing, so the list holds a single entry.
            person.Name = "Ann";
            Assert.Equal(new List<string> { "Name" }, raised);
        }
    }
}
