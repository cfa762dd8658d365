/*
 * Tests for two helpers: regexp_class, which pulls group 1 out of text, and bool_to_text, which
 * maps between bools and "1"/"0" strings. Failed matches and bad patterns are expected to give
 * empty text rather than an exception.
 */
using WpfApp5;
using Xunit;

namespace WpfApp5.Tests
{
    public class regexp_class_tests
    {
        // main_class.ffprobe_audio が ffprobe の出力から取り出すのと同じ形
        [Fact]
        public void reg_chu_kan_gives_group1_of_the_last_match_ignoring_case()
        {
            // The second block's key is uppercase, so getting 96000 shows that the last match wins
            // and that case is ignored.
            string ffprobe_out = "[STREAM]\nbit_rate=128000\n[/STREAM]\n[STREAM]\nBIT_RATE=96000\n[/STREAM]\n";

            Assert.Equal("96000", regexp_class.reg_chu_kan(ffprobe_out, "bit_rate=([0-9]+)"));
            // When nothing matches, the result is empty text, not null.
            Assert.Equal("", regexp_class.reg_chu_kan(ffprobe_out, "duration=([0-9]+)"));
        }

        [Fact]
        public void a_bad_pattern_gives_empty_text()
        {
            // The unclosed group makes this pattern invalid.
            Assert.Equal("", regexp_class.reg_chu_kan("bit_rate=1", "bit_rate=([0-9]+"));
            Assert.Equal("", regexp_class.reg_chu_mline("bit_rate=1", "bit_rate=([0-9]+"));
        }

        [Fact]
        public void reg_chu_mline_lets_dot_run_across_lines()
        {
            Assert.Equal("a\nb", regexp_class.reg_chu_mline("<x>a\nb</x>", "<x>(.*)</x>"));
            // Without the multi-line form, the dot stops at the newline, so this finds no match.
            Assert.Equal("", regexp_class.reg_chu_kan("<x>a\nb</x>", "<x>(.*)</x>"));
        }
    }

    public class bool_to_text_tests
    {
        [Fact]
        public void to_bool_is_true_only_for_1()
        {
            Assert.True(bool_to_text.to_bool("1"));
            Assert.False(bool_to_text.to_bool("0"));
            // Only "1" reads as true.
            Assert.False(bool_to_text.to_bool("true"));
        }

        [Fact]
        public void to_st_writes_1_or_0()
        {
            Assert.Equal("1", bool_to_text.to_st(true));
            Assert.Equal("0", bool_to_text.to_st(false));
        }
    }
}
