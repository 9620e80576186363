/*
 * Produces lowercase hexadecimal SHA-1 digests of UTF-8 text, either of the text alone or with the
 * fixed salt in sol1 put in front of it.
 */
using System.Linq;
using System.Text;
using System.Security.Cryptography;
 
public class SHA1
{
	private static string sol1 = "YOUR_HASH_SALT";
	
	public static string HashPure(string data)
	{
		return(Encode(data));
	}
	
	public static string Hash(string data)
	{
		return(Encode(sol1 + data));
	}
	
	private static string Encode(string unhashed)
	{        
        UTF8Encoding utf8 = new UTF8Encoding();             
        byte[] bytes = utf8.GetBytes (unhashed);           
        SHA1Managed hashstring = new SHA1Managed ();         
        byte[] hashBytes = hashstring.ComputeHash(bytes);          
        StringBuilder hashString = new StringBuilder();                    
                                                             
        for (int i = 0; i < hashBytes.Length; i++)             
        {
            // Writes two lowercase hex digits per byte, so a byte of 10 becomes 0a and the 20-byte
            // digest becomes 40 characters.
            hashString.Append(hashBytes[i].ToString ("x2"));
        }                                                                  
                                                             
        return hashString.ToString();   
	}
}
