/*
 * Round-trips CD key codes through a SystemSetManager added to a fresh GameObject. Types 0, 83 and
 * so on up to 830 must each encode to eight characters and decode back to the same type. A changed
 * last character, a seven-character code or an empty code must decode to type -1.
 */
using UnityEngine;
using Xunit;

public class CDKeyCodeTests
{
    static SystemSetManager Manager()
    {
        return new GameObject("SystemSet").AddComponent<SystemSetManager>();
    }

    [Fact]
    public void EncodedCodeDecodesToItsTypeAndAWrongCheckPartIsRefused()
    {
        SystemSetManager m = Manager();
        for (int type = 0; type <= 831; type += 83)
        {
            string code = m.Encode(type);
            Assert.Equal(8, code.Length);
            Assert.Equal(type, m.Decode(code).CDtype);
            // Swaps the last character for another letter, so the tampered code always differs: A
            // becomes B and anything else becomes A.
            char last = code[7] == 'A' ? 'B' : 'A';
            Assert.Equal(-1, m.Decode(code.Substring(0, 7) + last).CDtype);
        }
    }

    [Fact]
    public void CodeOfAnotherLengthIsRefused()
    {
        Assert.Equal(-1, Manager().Decode("ABCDEFG").CDtype);
        Assert.Equal(-1, Manager().Decode("").CDtype);
    }
}
