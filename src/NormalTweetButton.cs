public class NormalTweetButton : Cross.Android.TweetButton {}
