// Stand-in for Unity's UNET matchmaker (UnityEngine.Networking.Match): matches kept in matches.json in the data folder, answered on the next Update.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine.Networking.Match
{
    public enum NetworkID : ulong { }

    public class MatchInfo
    {
        public NetworkID networkId;
    }

    public class MatchInfoSnapshot
    {
        public NetworkID networkId;
    }

    public class NetworkMatch : MonoBehaviour
    {
        class Record
        {
            public ulong networkId;
            public string name;
            public int size;
            public int players;
            public bool advertise;
            public string password;
            public int domain;
        }

        readonly List<Action> answers = new List<Action>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "matches.json"); } }

        static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        static List<Record> Load()
        {
            if (!File.Exists(FilePath)) return new List<Record>();
            return JsonSerializer.Deserialize<List<Record>>(File.ReadAllText(FilePath), json) ?? new List<Record>();
        }

        static void Save(List<Record> matches)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(matches, json));
        }

        void Answer<T>(Action<bool, string, T> callback, bool success, string info, T data)
        {
            answers.Add(() => callback(success, info, data));
        }

        void Update()
        {
            List<Action> due = new List<Action>(answers);
            answers.Clear();
            foreach (Action a in due) a();
        }

        public void CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress, string privateClientAddress, int eloScoreForMatch, int requestDomain, Action<bool, string, MatchInfo> callback)
        {
            List<Record> matches = Load();
            ulong id = 1;
            foreach (Record r in matches) id = Math.Max(id, r.networkId + 1);
            matches.Add(new Record { networkId = id, name = matchName, size = (int)matchSize, players = 1, advertise = matchAdvertise, password = matchPassword ?? "", domain = requestDomain });
            Save(matches);
            Answer(callback, true, "", new MatchInfo { networkId = (NetworkID)id });
        }

        public void ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults, int eloScoreTarget, int requestDomain, Action<bool, string, List<MatchInfoSnapshot>> callback)
        {
            List<MatchInfoSnapshot> found = new List<MatchInfoSnapshot>();
            foreach (Record r in Load())
            {
                if (!r.advertise || r.domain != requestDomain) continue;
                if (!string.IsNullOrEmpty(matchNameFilter) && !r.name.Contains(matchNameFilter)) continue;
                if (filterOutPrivateMatchesFromResults && r.password != "") continue;
                found.Add(new MatchInfoSnapshot { networkId = (NetworkID)r.networkId });
            }
            int skip = Math.Min(found.Count, startPageNumber * resultPageSize);
            Answer(callback, true, "", found.GetRange(skip, Math.Min(resultPageSize, found.Count - skip)));
        }

        public void JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress, int eloScoreForClient, int requestDomain, Action<bool, string, MatchInfo> callback)
        {
            List<Record> matches = Load();
            Record match = matches.Find(r => r.networkId == (ulong)netId && r.domain == requestDomain);
            if (match == null) { Answer(callback, false, "No match with id " + (ulong)netId, (MatchInfo)null); return; }
            if (match.password != (matchPassword ?? "")) { Answer(callback, false, "Wrong password", (MatchInfo)null); return; }
            if (match.players >= match.size) { Answer(callback, false, "Match is full", (MatchInfo)null); return; }
            match.players++;
            Save(matches);
            Answer(callback, true, "", new MatchInfo { networkId = netId });
        }
    }
}
