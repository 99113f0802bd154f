// Stand-in for the Twitter and Facebook services behind the game's SocialNetworking: sign-in state and posts, recorded.
using System.Collections.Generic;

public static class SocialNetworking
{
	public class Post
	{
		public string network;
		public string message;
		public string link;
		public string linkName;
		public string imageUrl;
		public string caption;
		public bool posted;
	}

	public static readonly List<Post> Posts = new List<Post>();

	private static bool twitterLoggedIn;
	private static bool facebookLoggedIn;

	public static string GetTwitterState()
	{
		return twitterLoggedIn ? "logged in" : "logged out";
	}

	public static string GetFacebookState()
	{
		return facebookLoggedIn ? "logged in" : "logged out";
	}

	public static void LoginTwitter()
	{
		twitterLoggedIn = true;
	}

	public static void LogoutTwitter()
	{
		twitterLoggedIn = false;
	}

	public static void LoginFacebook()
	{
		facebookLoggedIn = true;
	}

	public static void LogoutFacebook()
	{
		facebookLoggedIn = false;
	}

	// A post goes out only while signed in to its network; otherwise it is refused.
	public static void PostMessageTwitter(string message)
	{
		Record("Twitter", twitterLoggedIn, message, null, null, null, null);
	}

	public static void PostMessageFacebook(string message)
	{
		Record("Facebook", facebookLoggedIn, message, null, null, null, null);
	}

	public static void PostMessageWithLinkAndLinkToImageFacebook(string message, string link, string linkName, string imageUrl, string caption)
	{
		Record("Facebook", facebookLoggedIn, message, link, linkName, imageUrl, caption);
	}

	private static void Record(string network, bool loggedIn, string message, string link, string linkName, string imageUrl, string caption)
	{
		Post post = new Post();
		post.network = network;
		post.message = message;
		post.link = link;
		post.linkName = linkName;
		post.imageUrl = imageUrl;
		post.caption = caption;
		post.posted = loggedIn;
		Posts.Add(post);
	}
}
