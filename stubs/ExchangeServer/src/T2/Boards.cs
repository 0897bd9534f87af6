// Stand-in for the exchange's trade (T2) server (outside code): menus, system and custom boards,
// notices and mail with their read marks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ExchangeServer
{
    public partial class Exchange
    {
        private void RegisterBoards(Dictionary<string, int> configured)
        {
            functions[configured["GetNoticeInfoList"]] = NoticeList;
            functions[configured["GetNoticeInfoByCode"]] = NoticeByCode;
            functions[configured["GetMailInfoList"]] = MailList;
            functions[configured["GetMailInfoById"]] = ReadMail;
            functions[306192] = Menus;
            functions[80011706] = SysBoards;
            functions[80011716] = SysBoardGoods;
            functions[80011717] = UserBoards;
            functions[80011718] = UserBoardGoods;
            functions[80011719] = AddUserBoard;
            functions[80011720] = RenameUserBoard;
            functions[80011721] = RemoveUserBoard;
            functions[80011722] = AddBoardGoods;
            functions[80011723] = RemoveBoardGoods;
            functions[80011724] = SortBoardGoods;
        }

        private static IEnumerable<T> Page<T>(IEnumerable<T> items, int size, int page)
        {
            return size <= 0 ? items : items.Skip((Math.Max(page, 1) - 1) * size).Take(size);
        }

        private Table Menus(T2Call call)
        {
            if (!sessions.Values.Any(s => s.SessionId == call.Get("session_id")))
                throw new Refusal("会话不存在，请重新登录", -2);
            Table table = new Table("id", "biz_group_code", "biz_group_name", "group_type", "index_url", "parent_id");
            foreach (Menu menu in data.Menus)
                table.Add(menu.Id, menu.BizGroupCode, menu.BizGroupName, menu.GroupType, menu.IndexUrl, menu.ParentId);
            return table;
        }

        private Table SysBoards(T2Call call)
        {
            Table table = new Table("id", "plate_code", "plate_name", "sort_no");
            foreach (Board board in data.SysBoards.OrderBy(b => b.SortNo))
                table.Add(board.Id, board.PlateCode, board.PlateName, board.SortNo);
            return table;
        }

        private Table SysBoardGoods(T2Call call)
        {
            return BoardGoodsTable(data.SysBoards.FirstOrDefault(b => b.PlateCode == call.Get("plate_code")), call);
        }

        private Table UserBoards(T2Call call)
        {
            Table table = new Table("id", "plate_code", "plate_name", "sort_no", "user_id");
            foreach (Board board in data.UserBoards.Where(b => b.UserId == call.Get("opt_user_id")).OrderBy(b => b.SortNo))
                table.Add(board.Id, board.PlateCode, board.PlateName, board.SortNo, board.UserId);
            return table;
        }

        private Table UserBoardGoods(T2Call call)
        {
            return BoardGoodsTable(data.UserBoards.FirstOrDefault(b => b.UserId == call.Get("opt_user_id") && b.PlateCode == call.Get("plate_code")), call);
        }

        private Table BoardGoodsTable(Board board, T2Call call)
        {
            Table table = new Table("goods_code", "goods_name", "sort_no");
            IEnumerable<BoardGoods> goods = board?.Goods.OrderBy(g => g.SortNo) ?? Enumerable.Empty<BoardGoods>();
            foreach (BoardGoods item in Page(goods, call.GetInt("page_size", 0), call.GetInt("current_page", 1)))
                table.Add(item.GoodsCode, data.Goods.FirstOrDefault(g => g.GoodsCode == item.GoodsCode)?.GoodsName, item.SortNo);
            return table;
        }

        private Board UserBoard(string id, string owner) => data.UserBoards.FirstOrDefault(b => b.Id == id && b.UserId == owner);

        private bool NameTaken(string owner, string name) => data.UserBoards.Any(b => b.UserId == owner && b.PlateName == name);

        /// <summary>The new board's id goes back in "result".</summary>
        private Table AddUserBoard(T2Call call)
        {
            string owner = call.Get("opt_user_id");
            string name = call.Get("plate_name").Trim();
            if (UserById(owner) == null)
                return Status("用户不存在", ("result", string.Empty));
            if (name == string.Empty || NameTaken(owner, name))
                return Status(name == string.Empty ? "板块名称不能为空" : "板块名称已存在", ("result", string.Empty));
            string id = (data.UserBoards.Select(b => long.TryParse(b.Id, out long n) ? n : 0).DefaultIfEmpty(0).Max() + 1).ToString();
            string code = call.Get("plate_code");
            data.UserBoards.Add(new Board { Id = id, PlateCode = code == string.Empty ? "U" + id : code, PlateName = name, SortNo = call.GetInt("sort_no", 0), UserId = owner });
            return Status(null, ("result", id));
        }

        private Table RenameUserBoard(T2Call call)
        {
            Board board = UserBoard(call.Get("id"), call.Get("opt_user_id"));
            string name = call.Get("plate_name").Trim();
            if (board == null)
                return Status("板块不存在");
            if (name == string.Empty || (name != board.PlateName && NameTaken(board.UserId, name)))
                return Status(name == string.Empty ? "板块名称不能为空" : "板块名称已存在");
            board.PlateName = name;
            return Status();
        }

        private Table RemoveUserBoard(T2Call call)
        {
            Board board = UserBoard(call.Get("id"), call.Get("opt_user_id"));
            if (board == null)
                return Status("板块不存在");
            data.UserBoards.Remove(board);
            return Status();
        }

        private Table AddBoardGoods(T2Call call)
        {
            Board board = UserBoard(call.Get("plate_id"), call.Get("opt_user_id"));
            string code = call.Get("goods_code");
            if (board == null)
                return Status("板块不存在");
            if (!data.Goods.Any(g => g.GoodsCode == code))
                return Status("商品不存在");
            if (board.Goods.Any(g => g.GoodsCode == code))
                return Status("商品已在板块中");
            board.Goods.Add(new BoardGoods { GoodsCode = code, SortNo = call.GetInt("sort_no", 0) });
            return Status();
        }

        private Table RemoveBoardGoods(T2Call call)
        {
            Board board = UserBoard(call.Get("plate_id"), call.Get("opt_user_id"));
            BoardGoods item = board?.Goods.FirstOrDefault(g => g.GoodsCode == call.Get("goods_code"));
            if (item == null)
                return Status(board == null ? "板块不存在" : "商品不在板块中");
            board.Goods.Remove(item);
            return Status();
        }

        private Table SortBoardGoods(T2Call call)
        {
            Board board = UserBoard(call.Get("plate_id"), call.Get("opt_user_id"));
            BoardGoods item = board?.Goods.FirstOrDefault(g => g.GoodsCode == call.Get("goods_code"));
            if (item == null)
                return Status(board == null ? "板块不存在" : "商品不在板块中");
            item.SortNo = call.GetInt("sort_no", item.SortNo);
            return Status();
        }

        private static bool InRange(string time, string startDate, string endDate)
        {
            DateTime.TryParse(time, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime at);
            bool After(string date) => !DateTime.TryParseExact(date, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d) || at.Date >= d;
            bool Before(string date) => !DateTime.TryParseExact(date, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d) || at.Date <= d;
            return After(startDate) && Before(endDate);
        }

        /// <summary>Notices of a type ("" or "0": all), newest first; horse_lamp "1" keeps the ticker notices only. Read marks are the reader's (root_user_id); each row carries the number of notices found (total_rows).</summary>
        private Table NoticeList(T2Call call)
        {
            int type = call.GetInt("notice_type", 0);
            List<Notice> notices = data.Notices
                .Where(n => InRange(n.GmtCreate, call.Get("start_date"), call.Get("end_date")) && (type == 0 || int.TryParse(n.NoticeType, out int t) && t == type)
                    && n.NoticeTitle.Contains(call.Get("notice_title")) && (call.Get("horse_lamp") != "1" || n.HorseLamp == "1"))
                .OrderByDescending(n => n.Id).ToList();
            Table table = NoticeTable();
            foreach (Notice notice in Page(notices, call.GetInt("page_size", 0), call.GetInt("current_page", 1)))
                AddNotice(table, notice, call.Get("root_user_id"), notices.Count);
            return table;
        }

        /// <summary>Reading a notice marks it read for the reader.</summary>
        private Table NoticeByCode(T2Call call)
        {
            Table table = NoticeTable();
            Notice notice = data.Notices.FirstOrDefault(n => n.NoticeCode == call.Get("notice_code"));
            if (notice != null)
            {
                notice.ReadBy.Add(call.Get("root_user_id"));
                AddNotice(table, notice, call.Get("root_user_id"), 1);
            }
            return table;
        }

        private static Table NoticeTable() => new Table("id", "notice_code", "notice_title", "notice_content", "notice_type", "notice_status", "market_id",
            "create_operator", "gmt_create", "gmt_modify", "user_id", "user_name", "read_status", "total_rows");

        private void AddNotice(Table table, Notice n, string reader, int total)
        {
            table.Add(n.Id, n.NoticeCode, n.NoticeTitle, n.NoticeContent, n.NoticeType, n.NoticeStatus, n.MarketId,
                n.CreateOperator, n.GmtCreate, n.GmtModify, reader, UserById(reader)?.Name, n.ReadBy.Contains(reader) ? "Y" : "N", total);
        }

        /// <summary>One row: the number of mails found and one page of them as a nested table.</summary>
        private Table MailList(T2Call call)
        {
            List<Mail> mails = data.Mail
                .Where(m => m.Reciver == call.Get("reciver") && InRange(m.GmtCreate, call.Get("start_date"), call.Get("end_date")) && m.Title.Contains(call.Get("title")))
                .OrderByDescending(m => m.Id).ToList();
            Table items = new Table("id", "title", "content", "sender", "gmt_create", "read_status");
            foreach (Mail mail in Page(mails, call.GetInt("page_size", 0), call.GetInt("current_page", 1)))
                items.Add(mail.Id, mail.Title, mail.Content, mail.Sender, mail.GmtCreate, mail.Read ? "1" : "0");
            return new Table("total_item", "items").Add(mails.Count, items);
        }

        /// <summary>Marks the mail read.</summary>
        private Table ReadMail(T2Call call)
        {
            Mail mail = data.Mail.FirstOrDefault(m => m.Id.ToString() == call.Get("id"));
            if (mail != null)
                mail.Read = true;
            return new Table("result").Add(mail != null ? "true" : "false");
        }
    }
}
