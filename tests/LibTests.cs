/*
 * Tests the DotNet Lib helpers: conversions that fall back to defaults, SQL quoting and wildcards,
 * lower-case hex hashes, keyed encryption, Base64 and CheckBoxList binding.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using DotNet;
using Xunit;

public class LibTests
{
    [Fact]
    public void Conversions_read_good_input_and_give_defaults_for_bad()
    {
        Assert.Equal(42, Lib.GetInt("42"));
        // A partly numeric string gives 0 rather than its numeric prefix, and null also gives 0.
        Assert.Equal(0, Lib.GetInt("4x"));
        Assert.Equal(0, Lib.GetInt(null));
        Assert.Equal("", Lib.GetString(null));
        Assert.Equal(1.5f, Lib.GetFloat("1.5"));
        Assert.Equal(0m, Lib.GetDecimal("abc"));
        Assert.Equal(2.25, Lib.GetDouble(2.25));
        Assert.Equal(new DateTime(2012, 3, 8), Lib.GetDateTime("2012-03-08"));
        // Empty input gives the current time, hence the range check between two clock readings.
        DateTime before = DateTime.Now;
        Assert.InRange(Lib.GetDateTime(""), before, DateTime.Now);
    }

    [Fact]
    public void Sql_helpers_strip_quotes_and_comments_and_add_wildcards()
    {
        // Quotes and the comment marker vanish, and the space inside "delete from" is removed.
        Assert.Equal("a=b deletefrom t", Lib.FilterSql("a='b'-- delete from t"));
        // AddSplit drops the quote and puts % around every character, AddBeginEnd only at the
        // ends; empty input stays empty for both.
        Assert.Equal("'%a%b%'", Lib.AddSplit("a'b"));
        Assert.Equal("'%ab%'", Lib.AddBeginEnd("a'b"));
        Assert.Equal("", Lib.AddSplit(""));
        Assert.Equal("", Lib.AddBeginEnd(""));
    }

    [Fact]
    public void Hashes_are_lower_case_hex()
    {
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Lib.Md5("abc"));
        Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", Lib.Sha1("abc"));
        Assert.Equal("74076346dee6d87ffe0f2f069dda57bb", Lib.Sha1Md5("abc"));
    }

    [Fact]
    public void Encrypt_and_Decrypt_round_trip_with_the_same_key_only()
    {
        string secret = Lib.Encrypt("搜索 text");
        // The same input and key give the same text, so the output is deterministic.
        Assert.Equal(Lib.Encrypt("搜索 text", "test-key"), secret); // encrypt_key in App.config
        Assert.Matches("^[0-9A-F]+$", secret);
        Assert.Equal("搜索 text", Lib.Decrypt(secret));
        string keyed = Lib.Encrypt("搜索 text", "other");
        Assert.NotEqual(secret, keyed);
        Assert.Equal("搜索 text", Lib.Decrypt(keyed, "other"));
    }

    [Fact]
    public void Base64_round_trips()
    {
        Assert.Equal("YWJj", Lib.ToBase64("abc"));
        Assert.Equal("abc", Lib.FromBase64("YWJj"));
    }

    [Fact]
    public void List_helpers_bind_filter_select_and_read_values()
    {
        DataTable dt = new DataTable();
        dt.Columns.Add("id", typeof(int));
        dt.Columns.Add("name");
        dt.Rows.Add(1, "one");
        dt.Rows.Add(2, "two");
        dt.Rows.Add(3, "three");
        CheckBoxList list = new CheckBoxList();
        // The filter keeps rows 2 and 3, and the items show the name column.
        Lib.SetDataSource(list, dt, "id > 1");
        Assert.Equal(new[] { "two", "three" }, new[] { list.Items[0].Text, list.Items[1].Text });
        Assert.Equal("", Lib.GetValues(list));
        // Only 3 is checked; 9 matches no item and is ignored.
        Lib.SetValues(list, "3|9", '|');
        Assert.Equal("3", Lib.GetValues(list));
        // setValues adds a check without clearing 3, and the values come back in list order,
        // joined by the given separator.
        Lib.setValues(list, "2");
        Assert.Equal("2;3", Lib.GetValues(list, ";"));
    }
}
