// Stats reports, house ads, reminders and remote config, driven as the host drives them. Reports go
// to a small stats server on a loopback port inside the test, never to the address in APIConstant.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Assets.SimpleAndroidNotifications;
using Firebase.RemoteConfig;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each test, so the constructor and Dispose run around every test.
/// </summary>
public class NetworkTests : IDisposable
{
    /// <summary>
    /// The stats address as it was at construction; Dispose puts it back after a test points it at
    /// a local listener.
    /// </summary>
    readonly string statsUrl = Scenes.statsUrl;

    public NetworkTests()
    {
        // The device and the remote config keep their state across boots: start each test on a fresh app.
        NotificationManager.CancelAll();
        // Run before the test, so reminders and fetched values from an earlier test don't carry
        // over.
        FirebaseRemoteConfig.Reset();
    }

    public void Dispose()
    {
        Scenes.statsUrl = statsUrl;
        // With the variable cleared, later boots take the path where the fetch fails.
        Environment.SetEnvironmentVariable(FirebaseRemoteConfig.FileVariable, null);
    }

    [Fact]
    public void EachReportReachesTheStatsServerWithItsValuesAndItsOwnOkCallback()
    {
        using (StatsListener server = new StatsListener(200))
        {
            Scenes.statsUrl = server.Url;
            World.Boot();
            // The four reports go out in one step; two frames let the answers arrive and the
            // callbacks be logged.
            PostAllReports();
            Engine.Frames(2);

            // Sorted so the check does not depend on arrival order; for example PostGameResult(2,
            // 7, true) arrives as cmd=5 isWin=True level=7 map=2.
            Assert.Equal(new[]
            {
                "POST /api/StickmanAndZombie cmd=10 level=7 map=2 weapon=AK47",
                "POST /api/StickmanAndZombie cmd=15 pack=gold.pack1",
                "POST /api/StickmanAndZombie cmd=20 isSale=False weapon=4",
                "POST /api/StickmanAndZombie cmd=5 isWin=True level=7 map=2"
            }, server.Requests.OrderBy(r => r, StringComparer.Ordinal));
            Assert.Equal(new[] { "OnWinLoseTrackingOk", "OnWeaponUsedTrackingOk", "OnGoldpackBoughtTrakingOk", "OnWeaponBoughtTrackingOk" }, Callbacks());
        }
    }

    [Fact]
    public void HttpErrorsAndADownServerGoToEachReportsOwnFailCallback()
    {
        using (StatsListener server = new StatsListener(500))
        {
            Scenes.statsUrl = server.Url;
            World.Boot();
            PostAllReports();
            Engine.Frames(2);
            // All four still reach the server, and each ends in its own fail callback.
            Assert.Equal(4, server.Requests.Count);
            Assert.Equal(new[] { "OnWinLoseTrackingFail", "OnWeaponUsedTrackingFail", "OnGoldpackBoughtTrakingFail", "OnWeaponBoughtTrackingFail" }, Callbacks());
        }

        // A free port where nothing listens, so the connection itself fails; after the new boot
        // only the new callback is logged.
        Scenes.statsUrl = "http://127.0.0.1:" + StatsListener.FreePort() + "/api/StickmanAndZombie";
        World.Boot();
        Engine.Run(() => APIController.Instance.PostWeaponBoughtTracking(true, 3));
        Engine.Frames(2);
        Assert.Equal(new[] { "OnWeaponBoughtTrackingFail" }, Callbacks());
    }

    [Fact]
    public void HouseAdsShowTheirPictureOpenTheirLinkAndTheHorizontalOneCloses()
    {
        // One 600×600 picture that every ad must fit to its own size.
        string image = Png(600, 600);
        World.Boot(("Story", 1));
        BannerAdsItemController banner = World.Find<BannerAdsItemController>("BannerAds");
        FullHorizontalAdsItemController horizontal = World.Find<FullHorizontalAdsItemController>("FullHorizontalAds");
        FullVerticalAdsItemController vertical = World.Find<FullVerticalAdsItemController>("FullVerticalAds");
        // SetUpItem runs inside the engine, and the picture is in place by the next frame.
        Engine.Run(() =>
        {
            banner.SetUpItem(new AdvertiserInfo { Image = image, Link = "https://ads.example/banner" });
            horizontal.SetUpItem(new AdvertiserInfo { Image = image, Link = "https://ads.example/horizontal" });
            vertical.SetUpItem(new AdvertiserInfo { Image = image, Link = "https://ads.example/vertical" });
        });
        Engine.Frames(1);

        string name = Path.GetFileNameWithoutExtension(new Uri(image).LocalPath);
        // Each sprite takes the file's name and its ad's size: 320×140 banner, 600×400 horizontal,
        // 400×600 vertical, all from the one 600×600 file.
        Assert.Equal((name, new Vector2(320, 140)), Shown(banner));
        Assert.Equal((name, new Vector2(600, 400)), Shown(horizontal));
        Assert.Equal((name, new Vector2(400, 600)), Shown(vertical));
        Assert.All(new Component[] { banner, horizontal, vertical }, ad => Assert.Equal(1f, ad.transform.localScale.z));

        Engine.Run(() =>
        {
            banner.OnItemClick();
            horizontal.OnItemClick();
            vertical.OnItemClick();
            // X is pressed after the three clicks, so all three links are logged before the
            // horizontal ad closes.
            horizontal.OnXbtnClick();
        });
        Assert.Equal(new[] { "OpenURL: https://ads.example/banner", "OpenURL: https://ads.example/horizontal", "OpenURL: https://ads.example/vertical" },
            World.Lines.Where(l => l.StartsWith("OpenURL")));
        Assert.False(horizontal.gameObject.activeSelf);
        Assert.True(banner.gameObject.activeSelf && vertical.gameObject.activeSelf);
    }

    [Fact]
    public void AFailedAdDownloadIsLoggedAndLeavesThePictureAsItWas()
    {
        string image = Png(600, 600);
        // A unique address to a file that does not exist.
        string missing = new Uri(Path.Combine(Path.GetTempPath(), "missing-" + Guid.NewGuid().ToString("N") + ".png")).AbsoluteUri;
        World.Boot(("Story", 1));
        BannerAdsItemController banner = World.Find<BannerAdsItemController>("BannerAds");
        Engine.Run(() => banner.SetUpItem(new AdvertiserInfo { Image = image, Link = "https://ads.example/a" }));
        Engine.Frames(1);
        Sprite shown = banner.GetComponent<Image>().sprite;

        // The second load fails, so the first picture must stay as it was.
        Engine.Run(() => banner.SetUpItem(new AdvertiserInfo { Image = missing, Link = "https://ads.example/b" }));
        Engine.Frames(1);

        Assert.Same(shown, banner.GetComponent<Image>().sprite);
        // The failure is logged with the missing path, and nothing is thrown.
        Assert.Contains(World.Lines, l => l.Contains(new Uri(missing).LocalPath));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void OneReminderKeeperSchedulesSixRemindersInTheBackgroundAndCancelsThemOnReturn()
    {
        World.Boot();
        PushNotification keeper = PushNotification.Instance;
        World.Load("2.Home");
        // Loading other scenes adds no second keeper; the first instance survives and is the only
        // one.
        World.Load("1.Loading");
        Assert.Same(keeper, Assert.Single(UnityEngine.Object.FindObjectsOfType<PushNotification>()));

        // Going to the background schedules six reminders at 1, 24 and 48 hours and 7, 14 and 30
        // days, each with a message from the keeper's list.
        Engine.ApplicationPause(true);
        IReadOnlyList<ScheduledNotification> scheduled = NotificationManager.Scheduled;
        Assert.Equal(new[] { TimeSpan.FromHours(1), TimeSpan.FromHours(24), TimeSpan.FromHours(48), TimeSpan.FromDays(7), TimeSpan.FromDays(14), TimeSpan.FromDays(30) },
            scheduled.Select(n => n.Delay));
        Assert.All(scheduled, n => Assert.Contains(n.Message, keeper.LocalNotificationString));

        // Returning to the game cancels every reminder.
        Engine.ApplicationPause(false);
        Assert.Empty(NotificationManager.Scheduled);
    }

    [Fact]
    public void ASecondPauseReplacesThePendingRemindersInsteadOfAddingSixMore()
    {
        World.Boot();
        Engine.ApplicationPause(true);
        // The second pause replaces the pending set, so the count stays 6 rather than 12.
        Engine.ApplicationPause(true);
        Assert.Equal(6, NotificationManager.Scheduled.Count);
    }

    [Fact]
    public void RemoteConfigActivatesTheFetchedValuesAndOpensTheFetchedStoreLink()
    {
        string values = Path.Combine(Path.GetTempPath(), "remote-" + Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(values, "{\"version_code_android\":\"9\",\"version_name_android\":\"2.0\",\"link_store_android\":\"https://store.example/stickman\"}");
        // The config reads its fetched values from the file named by this variable.
        Environment.SetEnvironmentVariable(FirebaseRemoteConfig.FileVariable, values);
        World.Boot();
        // InitFireBase fetches and activates; DisplayData logs "Current Data:", then each value,
        // then opens the store link.
        Engine.Run(() => PushNotification.Instance.InitFireBase());
        Engine.Run(() => PushNotification.Instance.DisplayData());

        Assert.Equal(new[] { "version_code_android: 9", "version_name_android: 2.0", "link_store_android: https://store.example/stickman", "OpenURL: https://store.example/stickman" },
            World.Lines.SkipWhile(l => l != "Current Data:").Skip(1));
    }

    [Fact]
    public void AFailedFetchKeepsTheDefaultsAndOpensTheDefaultStoreLink()
    {
        World.Boot();
        Engine.Run(() => PushNotification.Instance.InitFireBase());
        Engine.Run(() => PushNotification.Instance.DisplayData());

        Assert.Contains("Fetch failed for unknown reason", World.Lines);
        // The defaults are version code 1, the version name from Application.version, and the
        // default store link, which is also opened.
        Assert.Equal(new[] { "version_code_android: 1", "version_name_android: " + Application.version, "link_store_android: https://play.google.com/store/apps/details?id=com.solritra.stickman", "OpenURL: https://play.google.com/store/apps/details?id=com.solritra.stickman" },
            World.Lines.SkipWhile(l => l != "Current Data:").Skip(1));
    }

    static void PostAllReports()
    {
        Engine.Run(() =>
        {
            APIController.Instance.PostGameResult(2, 7, true);
            APIController.Instance.PostWeaponUsedTracking(2, 7, "AK47");
            APIController.Instance.PostGoldpackBoughtTracking("gold.pack1");
            APIController.Instance.PostWeaponBoughtTracking(false, 4);
        });
    }

    /// <summary>The callbacks APIController logged, without the response that follows each name.</summary>
    static IEnumerable<string> Callbacks()
    {
        // Keeps lines that start with "On" and contain "WWW ", cut before the first "WWW": a line
        // such as "OnWinLoseTrackingOkWWW …" gives "OnWinLoseTrackingOk".
        return World.Lines.Where(l => l.StartsWith("On") && l.Contains("WWW ")).Select(l => l.Substring(0, l.IndexOf("WWW", StringComparison.Ordinal)));
    }

    static (string, Vector2) Shown(Component ad)
    {
        Sprite sprite = ad.GetComponent<Image>().sprite;
        // The sprite's name and pixel size, as one tuple to compare.
        return (sprite.name, new Vector2(sprite.rect.width, sprite.rect.height));
    }

    /// <summary>A blank PNG of the given size in the temp folder, as a file:// address.</summary>
    static string Png(int width, int height)
    {
        // Each row is a filter byte of 0 and then three zero bytes per pixel, compressed with
        // zlib; width 600 gives 1801 bytes per row.
        MemoryStream pixels = new MemoryStream();
        // leaveOpen keeps pixels readable after the zlib stream is disposed, and disposing it
        // flushes the last compressed bytes.
        using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Fastest, true))
        {
            for (int y = 0; y < height; y++) z.Write(new byte[1 + width * 3]);
        }
        MemoryStream png = new MemoryStream();
        // The fixed PNG signature comes first, then the chunks in the order PNG requires: IHDR,
        // IDAT, IEND.
        png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
        // Width and height are big-endian, followed by bit depth 8 and colour type 2, which match
        // the three bytes per pixel above; compression, filter and interlace are 0.
        Chunk(png, "IHDR", [.. BigEndian(width), .. BigEndian(height), 8, 2, 0, 0, 0]);
        Chunk(png, "IDAT", pixels.ToArray());
        Chunk(png, "IEND", []);
        string path = Path.Combine(Path.GetTempPath(), "ad-" + Guid.NewGuid().ToString("N") + ".png");
        File.WriteAllBytes(path, png.ToArray());
        return new Uri(path).AbsoluteUri;
    }

    static void Chunk(Stream png, string type, byte[] data)
    {
        // The CRC covers the type and the data but not the length.
        byte[] body = [.. Encoding.ASCII.GetBytes(type), .. data];
        // This is CRC-32 as PNG uses it: start from all ones, fold in each byte bit by bit with
        // the reflected polynomial, and invert at the end.
        uint crc = 0xFFFFFFFF;
        foreach (byte b in body)
        {
            crc ^= b;
            // 0u - (crc & 1) is all ones when the low bit is set and zero otherwise, so the
            // polynomial is XORed in only then.
            for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1)));
        }
        // The length counts the data alone, without the four type bytes.
        png.Write(BigEndian(data.Length));
        png.Write(body);
        // The cast to int only lets BigEndian be reused, and the four bytes stay the same.
        png.Write(BigEndian((int)~crc));
    }

    static byte[] BigEndian(int v)
    {
        // Most significant byte first; each cast keeps the low 8 bits of its shift.
        return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
    }
}

/// <summary>Test helper: a stats server on a free loopback port; it keeps each request as "METHOD PATH k=v..." (fields sorted) and answers with the given status.</summary>
sealed class StatsListener : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    /// <summary>
    /// The listener task adds to this list while the test thread reads it, so every access takes
    /// the lock.
    /// </summary>
    readonly List<string> requests = new List<string>();

    public StatsListener(int status)
    {
        // The prefix is the bare root, so any path is accepted; Url adds the path the reports are
        // posted to.
        string root = "http://127.0.0.1:" + FreePort() + "/";
        Url = root + "api/StickmanAndZombie";
        listener.Prefixes.Add(root);
        listener.Start();
        // Handles requests in the background, one at a time, until Dispose closes the listener.
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                // A body of "weapon=AK47&cmd=10" gives cmd=10 and weapon=AK47: split on &, empty
                // parts dropped, each part decoded, then sorted ordinally.
                IEnumerable<string> fields = body.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(WebUtility.UrlDecode).OrderBy(f => f, StringComparer.Ordinal);
                lock (requests) requests.Add(string.Join(" ", new[] { context.Request.HttpMethod, context.Request.Url.AbsolutePath }.Concat(fields)));
                context.Response.StatusCode = status;
                context.Response.Close();
            }
        });
    }

    public string Url { get; private set; }

    public List<string> Requests
    {
        get
        {
            // Returns a copy taken under the lock, so callers can go through it while new requests
            // keep arriving.
            lock (requests) return requests.ToList();
        }
    }

    public static int FreePort()
    {
        // Binding to port 0 lets the system choose a free port; the probe is stopped so the caller
        // can take that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public void Dispose()
    {
        // Closing the listener ends the request loop.
        listener.Close();
    }
}
