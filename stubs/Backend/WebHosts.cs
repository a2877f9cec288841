// Stand-in for the other web hosts the client reaches: www.google.com (the connection check), the maker's
// cross-promotion host (the list of its games and their icons) and Facebook's picture host (profile pictures).
// Pictures are small PNGs drawn here from the URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Prime31;
using UnityEngine;

namespace BackendStandIn
{
	public static class WebHosts
	{
		public const string PromoHost = "http://www.xpromo.example/norsalin/";
		private const string PromoIcons = "/norsalin/icons/";

		// id, name, state (GamePromotionData: 0 unavailable, 1 available, 2 coming soon)
		private static readonly string[][] Games = {
			new[] { "slotsmafia", "Slots Mafia", "1" },
			new[] { "blackjackmafia", "Blackjack Mafia", "1" },
			new[] { "roulettemafia", "Roulette Mafia", "1" },
			new[] { "bingomafia", "Bingo Mafia", "2" }
		};

		public static void Register()
		{
			Engine.RegisterWebHost("www.google.com", (url, form) =>
				Encoding.UTF8.GetBytes("<!doctype html><html><head><title>Google</title></head><body></body></html>"));
			Engine.RegisterWebHost(new Uri(PromoHost).Host, Promo);
			Engine.RegisterWebHost("graph.facebook.com", FacebookPicture);
		}

		// any URL under PromoHost: the games list; PromoHost + "icons/<gameId>[@2x|@4x].png": an icon
		private static byte[] Promo(string url, IDictionary<string, string> form)
		{
			string path = new Uri(url).AbsolutePath;
			if (path.StartsWith(PromoIcons))
			{
				string name = Path.GetFileNameWithoutExtension(path);
				int size = name.EndsWith("@4x") ? 228 : name.EndsWith("@2x") ? 114 : 57;
				string id = name.Split('@')[0];
				return Games.Any(g => g[0] == id) && path.EndsWith(".png") ? Png(id, size) : null;
			}
			if (!path.StartsWith(new Uri(PromoHost).AbsolutePath)) return null;

			XElement games = new XElement("games");
			foreach (string[] g in Games)
			{
				string icon = PromoHost + "icons/" + g[0];
				games.Add(new XElement("game",
					new XElement("gameId", g[0]),
					new XElement("gameName", g[1]),
					new XElement("iosUrl", "https://itunes.apple.com/app/" + g[0]),
					new XElement("googleUrl", "https://play.google.com/store/apps/details?id=com.norsalin." + g[0]),
					new XElement("picSmall", icon + ".png"),
					new XElement("picMed", icon + "@2x.png"),
					new XElement("picBig", icon + "@4x.png"),
					new XElement("state", g[2])));
			}
			return Encoding.UTF8.GetBytes(games.ToString());
		}

		// http://graph.facebook.com/<id>/picture[?type=normal], for the people Facebook and the back end know
		private static byte[] FacebookPicture(string url, IDictionary<string, string> form)
		{
			Uri uri = new Uri(url);
			string[] parts = uri.AbsolutePath.Trim('/').Split('/');
			if (parts.Length != 2 || parts[1] != "picture") return null;
			string id = parts[0];
			if (!BackendServer.Players.Any(p => p.FbId == id) && FacebookAccount.Id != id && !FacebookAccount.Friends.ContainsKey(id))
				return null;
			return Png(id, uri.Query.Contains("type=normal") ? 100 : 50);
		}

		// a size x size RGB PNG: a disc on a background, colours taken from the seed
		private static byte[] Png(string seed, int size)
		{
			byte[] colors = MD5.HashData(Encoding.UTF8.GetBytes(seed));
			byte[] raw = new byte[size * (size * 3 + 1)];
			float radius = size / 2f;
			for (int y = 0; y < size; y++)
			{
				int row = y * (size * 3 + 1);
				for (int x = 0; x < size; x++)
				{
					float dx = x + 0.5f - radius, dy = y + 0.5f - radius;
					int o = (dx * dx + dy * dy < radius * radius * 0.5f) ? 3 : 0;
					raw[row + 1 + x * 3] = colors[o];
					raw[row + 2 + x * 3] = colors[o + 1];
					raw[row + 3 + x * 3] = colors[o + 2];
				}
			}

			MemoryStream packed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
			{
				z.Write(raw, 0, raw.Length);
			}

			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] header = new byte[13];
			BigEndian(header, 0, size);
			BigEndian(header, 4, size);
			header[8] = 8;   // bit depth
			header[9] = 2;   // RGB
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void Chunk(MemoryStream png, string type, byte[] data)
		{
			byte[] head = new byte[8];
			BigEndian(head, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			png.Write(head);
			png.Write(data);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] tail = new byte[4];
			BigEndian(tail, 0, (int)~crc);
			png.Write(tail);
		}

		private static void BigEndian(byte[] buffer, int at, int value)
		{
			buffer[at] = (byte)(value >> 24);
			buffer[at + 1] = (byte)(value >> 16);
			buffer[at + 2] = (byte)(value >> 8);
			buffer[at + 3] = (byte)value;
		}
	}
}
