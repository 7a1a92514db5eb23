// Stand-in for the AutoUpdater.NET package, which no registry here serves: Form1.3.cs names its namespace and calls nothing of it.
namespace AutoUpdaterDotNET
{
}
