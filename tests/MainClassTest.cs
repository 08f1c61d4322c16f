/*
 * Builds a temporary SQLite guide from stubs/epg.sql and registers its path as the current guide.
 * It then acts as the server of the BDA filter's pipe and checks that only the channel-change
 * events reach that pipe, each as a two-byte service id.
 */
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;
using ChannelAddIn;
using Microsoft.MediaCenter.Samples.MediaState;
using Microsoft.Win32;
using Mono.Data.Sqlite;
using Xunit;

public class MainClassTest
{
    [Fact]
    public void ChannelChangeSendsServiceIdToFilter()
    {
        string epg = Path.GetTempFileName();
        SqliteConnection guide = new SqliteConnection("Data Source=" + epg);
        guide.Open();
        new SqliteCommand(File.ReadAllText("../../../../stubs/epg.sql"), guide).ExecuteNonQuery();
        guide.Close();
        Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Media Center\Service\EPG").SetValue("currentEpg", epg);
        NamedPipeServerStream filter = new NamedPipeServerStream("BDAMapSync");
        // The server listens before Initialize because the test expects the add-in to connect to
        // the pipe during Initialize, and waits up to five seconds for that.
        Task connected = filter.WaitForConnectionAsync();
        MainClass addIn = new MainClass();
        addIn.Initialize(null, null);
        Assert.True(connected.Wait(5000));
        addIn.LoadHook();
        // Channel 2 sends its id low byte first, channel 9 has no guide row and sends 0, another tag sends nothing.
        MediaState.Raise("TrackNumber", 2);
        MediaState.Raise("TrackNumber", 9);
        MediaState.Raise("Title", 2);
        addIn.Uninitialize();
        MemoryStream received = new MemoryStream();
        // CopyToAsync ends only when the writing end of the pipe closes, which the test expects
        // Uninitialize to do, so this read must come after it; the bytes 0x34, 0x12 are service id
        // 0x1234.
        Assert.True(filter.CopyToAsync(received).Wait(5000));
        Assert.Equal(new byte[] { 0x34, 0x12, 0, 0 }, received.ToArray());
    }
}
