using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// A task that earns points (daily check-in, invite, share ...). Score is a formula in which
    /// "天数" stands for the day number; Status 1 means done for today.
    /// </summary>
    public class ScoreTask
    {
        public int Id { get; set; }
        public string Alias { get; set; }
        public string Name { get; set; }
        public string Summary { get; set; }
        public string Details { get; set; }
        public string Thumb { get; set; }
        public string Action { get; set; }
        public string Link { get; set; }
        public string Score { get; set; }
        public int Status { get; set; }
        public int CompletedAmount { get; set; }
    }

    /// <summary>
    /// One page of the points ledger; Scores is the balance.
    /// </summary>
    public class ScoreDetails
    {
        public int Count { get; set; }
        public int Scores { get; set; }
        public List<ScoreDetail> Items { get; set; }
    }

    /// <summary>
    /// Type 1 is income, anything else spending.
    /// </summary>
    public class ScoreDetail
    {
        public int Type { get; set; }
        public int Amount { get; set; }
        public string Content { get; set; }
        public string Time { get; set; }
    }
}
