// Stand-in for the exchange's trade server (outside code, no registry serves it): the state it
// keeps in memory, seeded from ExchangeData.json beside the program. Prices are in hundredths
// (fen), as the trade functions carry them; passwords are kept only in the sealed form that the
// password function hands out (SHA-256, hex), the file holds them in plain text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ExchangeServer
{
    public partial class ExchangeData
    {
        public int SessionMinutes { get; set; } = 30;
        public int CodeMinutes { get; set; } = 5;
        public string Agreement { get; set; } = string.Empty;
        public Dictionary<string, string> Dicts { get; set; } = new Dictionary<string, string>();
        public List<User> Users { get; set; } = new List<User>();
        public List<Market> Markets { get; set; } = new List<Market>();
        public List<Goods> Goods { get; set; } = new List<Goods>();
        public List<Region> Regions { get; set; } = new List<Region>();
        public List<string> ProjectTypes { get; set; } = new List<string>();
        public List<Menu> Menus { get; set; } = new List<Menu>();
        public List<Board> SysBoards { get; set; } = new List<Board>();
        public List<Board> UserBoards { get; set; } = new List<Board>();
        public List<Notice> Notices { get; set; } = new List<Notice>();
        public List<Mail> Mail { get; set; } = new List<Mail>();

        public static ExchangeData Load(string path)
        {
            var settings = new JsonSerializerSettings { ContractResolver = new DefaultContractResolver { NamingStrategy = new SnakeCaseNamingStrategy() } };
            ExchangeData data = JsonConvert.DeserializeObject<ExchangeData>(File.ReadAllText(path, Encoding.UTF8), settings);
            foreach (User user in data.Users)
                user.SecretPwd = Seal(user.Password);
            return data;
        }

        /// <summary>The sealed form of a password: SHA-256 of its UTF-8 bytes, upper-case hex.</summary>
        public static string Seal(string text)
        {
            using (SHA256 sha = SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty))).Replace("-", string.Empty);
        }
    }

    public partial class User
    {
        public string UserId { get; set; }
        public string RootUserId { get; set; }
        public string Account { get; set; }
        public string Password { get; set; }
        [JsonIgnore] public string SecretPwd { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string Mobile { get; set; }
        /// <summary>"3" normal; any other value is awaiting approval.</summary>
        public string Status { get; set; } = "3";
        public string MiddleMan { get; set; }
        public string Domain { get; set; }
        /// <summary>Must change the password at the next login.</summary>
        public bool FirstLogin { get; set; }
        /// <summary>Must confirm each login with an SMS code.</summary>
        public bool NeedSms { get; set; }
        public bool PayFees { get; set; }
        /// <summary>Funds in hundredths, and goods held by code: for the trade functions.</summary>
        public long Balance { get; set; }
        public Dictionary<string, long> Holdings { get; set; } = new Dictionary<string, long>();
        /// <summary>Invoice details (tax_register, address, bank_name, bank_account, contact, contact_telphone).</summary>
        public Dictionary<string, string> Bill { get; set; } = new Dictionary<string, string>();
    }

    public class Market
    {
        public string MarketId { get; set; }
        public string MarketName { get; set; }
        /// <summary>Minutes before the first open in which the market is "ready".</summary>
        public int ReadyMinutes { get; set; }
        /// <summary>Trading weekdays, 0 = Sunday.</summary>
        public List<int> TradeDays { get; set; } = new List<int>();
        public List<Section> Sections { get; set; } = new List<Section>();
    }

    public class Section
    {
        /// <summary>"HH:mm".</summary>
        public string Start { get; set; }
        public string End { get; set; }
    }

    public class Goods
    {
        public string GoodsCode { get; set; }
        public string GoodsName { get; set; }
        public string MarketId { get; set; }
        public string GoodsType { get; set; }
        /// <summary>"1" trading, "3" terminated.</summary>
        public string Status { get; set; } = "1";
        public long Price { get; set; }
        public long PriceStep { get; set; }
        public long UpLimit { get; set; }
        public long DownLimit { get; set; }
        public long MinAmount { get; set; }
        public long AmountStep { get; set; }
        public string MarketDate { get; set; }
        public string Content { get; set; }
        public string RegionCode { get; set; }
        public string CcerSubType { get; set; }
        public string IssuedYear { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
    }

    public class Region
    {
        public string RegionCode { get; set; }
        public string RegionName { get; set; }
    }

    public class Menu
    {
        public int Id { get; set; }
        public string BizGroupCode { get; set; }
        public string BizGroupName { get; set; }
        /// <summary>1 a main menu, 2 an item under the menu <see cref="ParentId"/>.</summary>
        public int GroupType { get; set; }
        public string IndexUrl { get; set; }
        public int ParentId { get; set; }
    }

    public class Board
    {
        public string Id { get; set; }
        public string PlateCode { get; set; }
        public string PlateName { get; set; }
        public int SortNo { get; set; }
        /// <summary>The owner of a custom board.</summary>
        public string UserId { get; set; }
        public List<BoardGoods> Goods { get; set; } = new List<BoardGoods>();
    }

    public class BoardGoods
    {
        public string GoodsCode { get; set; }
        public int SortNo { get; set; }
    }

    public class Notice
    {
        public long Id { get; set; }
        public string NoticeCode { get; set; }
        public string NoticeTitle { get; set; }
        public string NoticeContent { get; set; }
        /// <summary>"1" news, "2" notice.</summary>
        public string NoticeType { get; set; }
        public string NoticeStatus { get; set; }
        /// <summary>"1" when it runs in the ticker.</summary>
        public string HorseLamp { get; set; }
        public string MarketId { get; set; }
        public string CreateOperator { get; set; }
        /// <summary>"yyyy-MM-dd HH:mm:ss".</summary>
        public string GmtCreate { get; set; }
        public string GmtModify { get; set; }
        public HashSet<string> ReadBy { get; set; } = new HashSet<string>();
    }

    public class Mail
    {
        public long Id { get; set; }
        public string Reciver { get; set; }
        public string Sender { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string GmtCreate { get; set; }
        public bool Read { get; set; }
    }

    /// <summary>A login: one per user; a new login makes the older one's token stale.</summary>
    public class Session
    {
        public string SessionId { get; set; }
        public string Token { get; set; }
        public string UserId { get; set; }
        public string Ip { get; set; }
        public DateTime LastSeen { get; set; }
        internal Connection Link { get; set; }
    }

    /// <summary>A text the server sent to a phone (the SMS gateway of the stand-in).</summary>
    public class Sms
    {
        public string Mobile { get; set; }
        public string Code { get; set; }
        public string Text { get; set; }
    }
}
