// Stands in for the framework's application: registers the services, runs the start-up work,
// shows the root window and runs the message loop until the program exits.
using System.Windows.Forms;
using IDScan.CE.Windows.IoC;

namespace IDScan.CE.Windows
{
    public class Application
    {
        public static void DoEvents()
        {
            System.Windows.Forms.Application.DoEvents();
        }
    }

    public abstract class Application<T> : Application where T : Window
    {
        private readonly ServiceContainer _services = new ServiceContainer();
        private readonly WindowManager _windowManager = new WindowManager();

        public static string Title
        {
            get { return ProductInfo.ProductName; }
        }

        public IWindowManager WindowManager
        {
            get { return _windowManager; }
        }

        public IServiceLocator ServiceLocator
        {
            get { return _services; }
        }

        protected virtual void AddServices(IServiceRegister serviceRegister)
        {
        }

        protected virtual void BeforeApplicationRun()
        {
        }

        public void Run()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            Windows.WindowManager.Current = _windowManager;
            Reflection.Assembly.Program = typeof(T).Assembly;
            AddServices(_services);
            BeforeApplicationRun();
            var root = (T)System.Activator.CreateInstance(typeof(T), new object[] { ServiceLocator, null });
            root.Show();
            System.Windows.Forms.Application.Run();
        }
    }
}
