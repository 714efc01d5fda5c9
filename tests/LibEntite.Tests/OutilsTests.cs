/*
 * Checks Outils' date and string helpers. Dates default to the yyyyMMdd input format and the
 * yyyy-MM-dd output format, and invalid or malformed inputs raise ERR_DATE_INVALIDE. GetAge counts
 * only completed years. CopyStringToPtr writes a null-terminated ANSI string, and when the string
 * is too long it throws while still leaving a truncated prefix.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

using LibEntite.Tools;
using LibEntite.Trace_Exception;

namespace LibEntite.Tests
{
    /// <summary>
    /// Les dates et les chaînes d'Outils.
    /// </summary>
    public class OutilsTests
    {
        [Fact]
        public void Dates_ConversionsEtFormats()
        {
            Assert.True(Outils.EstDateValide("20240229"));
            // 2023 is not a leap year, so 29 February is rejected while the 2024 date above is
            // accepted.
            Assert.False(Outils.EstDateValide("20230229"));
            Assert.Equal(new DateTime(2024, 2, 29), Outils.StringToDate("20240229"));
            Assert.Equal(new DateTime(2024, 2, 29), Outils.StringToDate("29/02/2024", "dd/MM/yyyy"));
            Assert.Equal("2024-02-29", Outils.DateToString(new DateTime(2024, 2, 29)));
            Assert.Equal("29022024", Outils.ChangerFormatDate("2024-02-29", "yyyy-MM-dd", "ddMMyyyy"));
            // The input is read as yyyyMMdd and written as yyyy-MM-dd; the second argument
            // replaces the '-' separator.
            Assert.Equal("2024-02-29", Outils.NormaliserDate("20240229"));
            Assert.Equal("2024.02.29", Outils.NormaliserDate("20240229", "."));
        }

        [Fact]
        public void Dates_DateInvalide()
        {
            Assert.Equal(CodeErreurEntite.ERR_DATE_INVALIDE, Assert.Throws<ExceptionsEntite>(() => Outils.StringToDate("20231301")).CodeErreur);
            // A 7-digit string does not fit the 8-digit format, and null is rejected with the same
            // code rather than an ArgumentNullException.
            Assert.Equal(CodeErreurEntite.ERR_DATE_INVALIDE, Assert.Throws<ExceptionsEntite>(() => Outils.NormaliserDate("2024229")).CodeErreur);
            Assert.Equal(CodeErreurEntite.ERR_DATE_INVALIDE, Assert.Throws<ExceptionsEntite>(() => Outils.NormaliserDate(null)).CodeErreur);
        }

        [Fact]
        public void GetAge_AvantEtApresLAnniversaire()
        {
            DateTime aujourdhui = DateTime.Today;
            Assert.Equal(30, Outils.GetAge(aujourdhui.AddYears(-30)));
            // A birth date one day later means this year's birthday has not come yet, so the age
            // drops from 30 to 29.
            Assert.Equal(29, Outils.GetAge(aujourdhui.AddYears(-30).AddDays(1)));
            // The string overload takes a yyyyMMdd date, so the date is formatted that way first.
            Assert.Equal(30, Outils.GetAge(Outils.DateToString(aujourdhui.AddYears(-30), "yyyyMMdd")));
        }

        [Fact]
        public void IndentEtCopyStringToPtr()
        {
            Assert.Equal("\t\t\t", Outils.Indent(3));

            IntPtr ptr = Marshal.AllocHGlobal(6);
            Outils.CopyStringToPtr("Lyon", ptr, 6);
            Assert.Equal("Lyon", Marshal.PtrToStringAnsi(ptr));
            // "Marseille" needs 10 bytes with its terminator but only 6 are given.
            Assert.Equal(CodeErreurEntite.ERR_BUFFER_TROP_PETIT, Assert.Throws<ExceptionsEntite>(() => Outils.CopyStringToPtr("Marseille", ptr, 6)).CodeErreur);
            // Even though the copy throws, the buffer keeps the first 5 characters plus a null.
            Assert.Equal("Marse", Marshal.PtrToStringAnsi(ptr));
            Marshal.FreeHGlobal(ptr);
        }
    }
}
