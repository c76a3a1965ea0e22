/*
 * Each test clears the text-log folder named by the library's LogDir resource, creates a database
 * holding one book, and builds a ServiceInterceptor class proxy over a new BookDao. The tests then
 * check what reached the log service file and what the interceptor wrote to the text log. They
 * cover a successful call, a call with the service down and a call that throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Resources;
using Castle.DynamicProxy;
using dordeDex.Common.Entity;
using Example;
using Stubs;
using Xunit;

namespace dordeDex.Tests
{
    /// <summary>
    /// ServiceInterceptor around the example's BookDao, with the log-service stand-in on port 2022. The
    /// tests of this class run one at a time, and each starts with an empty text-log folder.
    /// </summary>
    public class InterceptorTests : IDisposable
    {
        /// <summary>
        /// The folder name is read from the same resource set in ServiceInterceptor's assembly, so
        /// the test looks where the library's resource points.
        /// </summary>
        private readonly string logDir = new ResourceManager("dordeDex.Properties.Resources", typeof(ServiceInterceptor).Assembly).GetString("LogDir");
        private readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        private readonly string received = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
        private readonly LibraryDb db;
        private readonly BookDao service;

        public InterceptorTests()
        {
            // Recursive deletion means that TextLog later reads only what this test wrote.
            if (Directory.Exists(logDir))
            {
                Directory.Delete(logDir, true);
            }
            db = LibraryDb.Create(file);
            // The book is saved through a plain BookDao and not the proxy, so setup posts and logs
            // nothing.
            new BookDao().Save(new Book { Title = "Dune", Pages = 412 }, db);
            service = new ProxyGenerator().CreateClassProxyWithTarget(new BookDao(), new ServiceInterceptor("alice", "/books"));
        }

        public void Dispose()
        {
            db.Dispose();
            File.Delete(file);
            File.Delete(received);
        }

        private string TextLog()
        {
            // Every file in the folder is joined, since a run that crosses local midnight writes
            // to two daily files.
            return string.Join("", Array.ConvertAll(Directory.GetFiles(logDir), File.ReadAllText));
        }

        [Fact]
        public void ProxiedCallRunsAndIsLoggedToTheServiceAndTheTextLog()
        {
            // Leaving this block closes the listener before the received file is read.
            using (LogServiceStub logService = new LogServiceStub(received))
            {
                logService.Start();
                Assert.Equal("Dune", Assert.Single(service.QueryByParam(new QueryParam(), db)).Title);
            }
            // Deserializing to string values requires every field of the record to be a JSON
            // string, and Keys keeps the document's order, so the key order is checked too.
            Dictionary<string, string> record = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(received));
            Assert.Equal(new[] { "time", "username", "ip", "page", "methodName" }, record.Keys);
            Assert.Equal("alice", record["username"]);
            Assert.Equal("/books", record["page"]);
            Assert.Equal("QueryByParam", record["methodName"]);
            // The text log is expected to hold the full method signature after "method=".
            Assert.Contains("method=System.Collections.Generic.List`1[Example.Book] QueryByParam(", TextLog());
        }

        [Fact]
        public void CallReturnsAndTheErrorIsWrittenWhenTheLogServiceIsDown()
        {
            // No service is listening, so the post fails, yet the call still returns its single
            // entry.
            Assert.Single(service.ToDictionary(new QueryParam(), db));
            string log = TextLog();
            Assert.Contains("ERROR class=dordeDex.Common.Entity.ServiceInterceptor method=Intercept message=", log);
            // Only the error line is expected, with no line naming the method's signature.
            Assert.DoesNotContain("method=System", log);
        }

        [Fact]
        public void TargetExceptionIsWrittenAndReachesTheCaller()
        {
            using (LogServiceStub logService = new LogServiceStub(received))
            {
                logService.Start();
                QueryParam unknownColumn = new QueryParam { Filter = new Dictionary<string, object> { { "Author", "Herbert" } } };
                // The key 'Author' is not a known column, so a dictionary lookup throws
                // KeyNotFoundException, and the test expects it to reach the caller through the
                // proxy.
                Assert.Throws<KeyNotFoundException>(() => service.QueryByParam(unknownColumn, db));
            }
            // No file means nothing was posted for the failed call.
            Assert.False(File.Exists(received));
            Assert.Contains("method=Intercept message=The given key 'Author' was not present in the dictionary.", TextLog());
        }

        [Fact]
        public void GetLocalIPIsAnIPv4AddressOfThisMachine()
        {
            IPAddress address = IPAddress.Parse(ServiceInterceptor.GetLocalIP());
            Assert.Equal(AddressFamily.InterNetwork, address.AddressFamily);
            // Binding to port 0 lets the OS choose a port, and the bind succeeds only for an
            // address of a local interface.
            TcpListener listener = new TcpListener(address, 0);
            listener.Start();
            listener.Stop();
        }
    }
}
