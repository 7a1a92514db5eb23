/*
 * Holds the settings the form saves to config.json and restores from it, including the pool's web
 * and API addresses.
 */
namespace EasyMiner
{
    public class Config
    {
        public string address = "";
        public string miner = "EthDcrMiner64.exe";
        public bool autostartApp, autostartMining, startMinimized, startMiningOnIdle;
        public Server server = new Server();
    }

    public class Server
    {
        public string url = "";
        public string api_url = "";
    }
}
