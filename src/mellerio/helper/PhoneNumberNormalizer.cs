/*
 * Extension that prefixes "0" to a number that lacks one, so "9123" becomes "09123", and drops one
 * zero from a leading "00", so "0012" becomes "012".
 */
namespace mellerio.helper;

public static class PhoneNumberNormalizer
{
    public static string NormalizePhoneNumber(this string self)
    {
        var number = "";
        // An empty string also lands here and returns "0"; a null receiver throws on StartsWith.
        if (!self.StartsWith("0"))
        {
            number = "0" + self;
        }
        else
        {
            if (self.StartsWith("00"))
                number = self.Remove(0, 1);
            else
                number = self;
        }

        return number;
    }
}
