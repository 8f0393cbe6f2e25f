/*
 * Checks both parsers on one sentence with mixed case, a repeated host and a subdomain.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace DomainExtractor.Tests
{
    public class DomainParserTests
    {
        private const string Text = "Visit Zeta.com and www.example.com, mail foo.net or EXAMPLE.COM; alpha.com, abc-def.org and example.com are hosts.";

        private static string Lines(params string[] lines) => string.Join(Environment.NewLine, lines) + Environment.NewLine;

        // grep_Click shows the result box's line count less the returned count as the number of domains
        private static int DomainCount(int lc, string res) => res.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Length - lc;

        [Fact]
        public void Extract_GroupsEveryDomainByTld()
        {
            var (lc, res) = DomainParser.Parse(Text);

            Assert.Equal(Lines("alpha.com", "example.com", "zeta.com", "", "www.example.com", "", "foo.net", "", "abc-def.org", ""), res);
            Assert.Equal(5, lc);
            Assert.Equal(6, DomainCount(lc, res));

            Assert.Equal((1, ""), DomainParser.Parse("nothing to find here"));
        }

        [Fact]
        public void ExtractWithTldList_KeepsOnlyListedTldsInListOrder()
        {
            var (lc, res) = DomainParser.ParseWithTlds(Text, new List<string> { "com", "info", "net" });

            Assert.Equal(Lines("alpha.com", "example.com", "zeta.com", "", "foo.net", ""), res);
            Assert.Equal(3, lc);
            // Seven split pieces less 3 leave the 4 domains.
            Assert.Equal(4, DomainCount(lc, res));
        }
    }
}
