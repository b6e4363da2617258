/*
 * Pairs an integer key with a title; the parameterless constructor leaves Key at 0 and Title null.
 */
namespace DeviceBanking.DTO
{
    public class AccountHistCycle
    {
        public int Key;
        public string Title;

        public AccountHistCycle(){}

        public AccountHistCycle(int key, string value)
        {
            this.Key = key;
            this.Title = value;
        }
    }
}
