/*
 * Application class for the sidebar; it adds no members of its own.
 */
using System.Windows;

namespace Applications.Sidebar
{
    public partial class App : Application
    {
        
    }
}
