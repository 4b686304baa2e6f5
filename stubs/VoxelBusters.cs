// Stand-in for the platform's game services and billing (VoxelBusters NativePlugins), and the types
// that its demo scripts name. Sign-in is for a local player named by the machine's user name; scores
// and achievement progress are kept in a file in Application.persistentDataPath. Nothing is shown:
// the "show UI" calls print one line saying what would be shown. A reported score and loaded top
// scores are answered on the next frame, as the service answers over the network.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VoxelBusters.Utility
{
    public static class StringExtensions
    {
        public static string GetPrintableString(this string value) => value ?? "NULL";
    }

    public class GUIScrollView { }
}

namespace VoxelBusters.NativePlugins
{
    public static class NPBinding
    {
        public static GameServices GameServices { get; } = new GameServices();
        public static Billing Billing { get; } = new Billing();
    }

    public class AddressBookContact { }

    public enum eLeaderboardTimeScope { TODAY, WEEK, ALL_TIME }

    public class User
    {
        public string Name { get; internal set; }
    }

    public class LocalUser : User
    {
        public bool IsAuthenticated { get; private set; }

        public void Authenticate(Action<bool, string> onCompletion)
        {
            Name = Environment.UserName;
            IsAuthenticated = true;
            onCompletion?.Invoke(true, null);
        }

        public void SignOut(Action<bool, string> onCompletion)
        {
            IsAuthenticated = false;
            onCompletion?.Invoke(true, null);
        }

        public override string ToString() => $"[LocalUser: Name={Name}, IsAuthenticated={IsAuthenticated}]";
    }

    public class Score
    {
        public int Rank { get; internal set; }
        public User User { get; internal set; }
        public long Value { get; internal set; }
        public override string ToString() => $"[Score: Rank={Rank}, User={User.Name}, Value={Value}]";
    }

    public class AchievementDescription
    {
        public string GlobalIdentifier { get; internal set; }
    }

    public class Leaderboard
    {
        public string GlobalIdentifier { get; internal set; }
        public int MaxResults { get; set; } = 25;

        /// <summary>The best score of each player, ranked, at most MaxResults, and the local player's own.</summary>
        public void LoadTopScores(Action<Score[], Score, string> onCompletion)
        {
            LocalUser me = NPBinding.GameServices.LocalUser;
            NPBinding.GameServices.Kept.Value.scores.TryGetValue(GlobalIdentifier, out Dictionary<string, long> best);
            Score[] ranked = (best ?? new Dictionary<string, long>()).OrderByDescending(p => p.Value)
                .Select((p, i) => new Score { Rank = i + 1, User = p.Key == me.Name ? me : new User { Name = p.Key }, Value = p.Value })
                .ToArray();
            EngineHost.Later(() => onCompletion(ranked.Take(MaxResults).ToArray(), ranked.FirstOrDefault(s => s.User == me), null));
        }
    }

    public class GameServices
    {
        internal class State
        {
            public Dictionary<string, Dictionary<string, long>> scores = new Dictionary<string, Dictionary<string, long>>();
            public Dictionary<string, double> achievements = new Dictionary<string, double>();
        }

        internal readonly LocalFile<State> Kept = new LocalFile<State>("gameservices.json");
        public LocalUser LocalUser { get; } = new LocalUser();

        public Leaderboard CreateLeaderboardWithGlobalID(string globalID) => new Leaderboard { GlobalIdentifier = globalID };

        public void ReportScoreWithGlobalID(string globalID, long score, Action<bool, string> onCompletion)
        {
            if (!LocalUser.IsAuthenticated) { onCompletion?.Invoke(false, "not signed in"); return; }
            if (!Kept.Value.scores.TryGetValue(globalID, out Dictionary<string, long> board))
                Kept.Value.scores[globalID] = board = new Dictionary<string, long>();
            board[LocalUser.Name] = Math.Max(score, board.TryGetValue(LocalUser.Name, out long old) ? old : long.MinValue);
            Kept.Save();
            Console.WriteLine($"GameServices: score {score} reported to {globalID}");
            EngineHost.Later(() => onCompletion?.Invoke(true, null));
        }

        public void ReportProgressWithGlobalID(string globalID, double progress, Action<bool, string> onCompletion)
        {
            if (!LocalUser.IsAuthenticated) { onCompletion?.Invoke(false, "not signed in"); return; }
            Kept.Value.achievements[globalID] = Math.Max(progress, Kept.Value.achievements.TryGetValue(globalID, out double old) ? old : 0);
            Kept.Save();
            Console.WriteLine($"GameServices: achievement {globalID} at {progress}%");
            onCompletion?.Invoke(true, null);
        }

        public void LoadAchievementDescriptions(Action<AchievementDescription[], string> onCompletion) =>
            onCompletion(Kept.Value.achievements.Keys.Select(id => new AchievementDescription { GlobalIdentifier = id }).ToArray(), null);

        public void ShowLeaderboardUIWithGlobalID(string globalID, eLeaderboardTimeScope timeScope, Action<string> onCompletion)
        {
            Console.WriteLine($"GameServices: would show leaderboard {(globalID == "" ? "(all)" : globalID)}");
            onCompletion?.Invoke(null);
        }

        public void ShowAchievementsUI(Action<string> onCompletion)
        {
            Console.WriteLine("GameServices: would show achievements: " +
                string.Join(", ", Kept.Value.achievements.Select(p => $"{p.Key} {p.Value}%")));
            onCompletion?.Invoke(null);
        }
    }

    public class BillingProduct
    {
        public string ProductIdentifier { get; internal set; }
        public string LocalizedPrice { get; internal set; }
    }

    /// <summary>The store: its own product catalogue with prices. A purchase is answered as not paid;
    /// only a test may set PurchasesPaid.</summary>
    public class Billing
    {
        static readonly BillingProduct[] s_catalogue =
        {
            new BillingProduct { ProductIdentifier = "IAP_COINS_S", LocalizedPrice = "$0.99" },
            new BillingProduct { ProductIdentifier = "IAP_COINS_M", LocalizedPrice = "$2.99" },
            new BillingProduct { ProductIdentifier = "IAP_COINS_L", LocalizedPrice = "$4.99" },
            new BillingProduct { ProductIdentifier = "IAP_COINS_XL", LocalizedPrice = "$9.99" },
            new BillingProduct { ProductIdentifier = "IAP_ADFREE", LocalizedPrice = "$1.99" },
        };

        public bool Available { get; set; } = true;
        public bool PurchasesPaid { get; set; }

        public bool IsAvailable() => Available;
        public BillingProduct GetStoreProduct(string productID) => Array.Find(s_catalogue, p => p.ProductIdentifier == productID);

        public void BuyProduct(string productID, Action<bool> onFinished)
        {
            Console.WriteLine($"Billing: purchase of {productID} answered {(PurchasesPaid ? "paid" : "not paid")}");
            // The callback runs at once with the PurchasesPaid flag, and no store transaction is
            // made; the real store answers after the platform's purchase flow.
            onFinished(PurchasesPaid);
        }
    }
}

namespace VoxelBusters.NativePlugins.Demo
{
    public class NPDisabledFeatureDemo : MonoBehaviour { }
}
