// The host links are process-wide statics and the forms share one UI thread: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
// Each test's host stand-in keeps its store in a temp folder of the test's own.
[assembly: Designer.Tests.OwnHostStore]

namespace Designer.Tests
{
    /// <summary>
    /// Points the host stand-in's store (DESIGNER_HOST_STORE) at a new temp folder for each test:
    /// the first when the attribute is first read (before any test class is made), the next when
    /// a test ends, after its folder is removed.
    /// </summary>
    public class OwnHostStoreAttribute : Xunit.Sdk.BeforeAfterTestAttribute
    {
        static OwnHostStoreAttribute()
        {
            NewFolder();
        }

        public override void After(System.Reflection.MethodInfo methodUnderTest)
        {
            string root = System.Environment.GetEnvironmentVariable("DESIGNER_HOST_STORE");
            if (System.IO.Directory.Exists(root))
            {
                System.IO.Directory.Delete(root, true);
            }
            NewFolder();
        }

        private static void NewFolder()
        {
            System.Environment.SetEnvironmentVariable("DESIGNER_HOST_STORE", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "DesignerHost-" + System.Guid.NewGuid().ToString("N")));
        }
    }
}
