using System;
using System.Collections.Generic;

/// <summary>
/// General Framework for doing fundamental and very raw parsing and validation
/// of both Request and Reply strings exchanged in the Financial Peripheral
/// Messaging Interface to Device.  
/// Compatible with .NET 2.0 and later. 
/// Somce language constructs (such as the Static(Shared Method)
/// and nested method calls are not Compact Framework compatible.
/// </summary>
public class CFramework
{

	/// <summary>
	/// Despite the name, this pattern matches letters, not numbers; it is not referenced in this
	/// class.
	/// </summary>
	const string IS_NUMERIC_PATTERN = "[a-z|A-Z]"; // Compare against: [-]*[0-9][0-9]*[.]?[0-9]*

	/// <summary>
	/// Flag indicates whether tokens are being worked right now
	/// </summary>
	private bool m_bXmlTokensToProcess;
	/// <summary>
	/// Set true by most lookups and cleared by endXmlRQ, xmlGetNext and xmlMovePast when nothing is
	/// left to read.
	/// </summary>
	public bool tokensToProcess
	{
		get
		{
			return (this.m_bXmlTokensToProcess);
		} //end get
	} //end  tokensToProcess property

	/// <summary>
	/// Request that has been submitted to be parsed
	/// </summary>
	public string m_strXmlRequest;

	/// <summary>
	/// Class Constructor
	/// </summary>
	public CFramework()
	{

		this.m_strXmlRequest = null;
		this.m_bXmlTokensToProcess = false;

		// nothing to do yet
	} //  end  class constructor


	/// <summary>
	/// Function checks to see if the given message is signed with a CRC Seal
	/// </summary>
	/// <param name="strMessage">The message to be checked</param>
	/// <returns>Returns True if a Seal exists from the CRC process</returns>
	public bool IsSealed(string strMessage)
	{
		// Matches "<MSGKEY" without the closing bracket, so an opening tag that carries attributes
		// also counts as sealed.
		return (xmlExists(strMessage, "<MSGKEY")); // do not use "k" so no case issues arise
	} // end function IsSealed


	/// <summary>
	/// Seals the message with a CRC and appends the CRC to the message.
	/// This function is the compliment to UnsealXML.
	/// </summary>
	/// <param name="strMessage">The message to be modified</param>
	/// <returns>The sealed message after appending the CRC</returns>
	public string SealMessage(string strMessage)
	{
		string strSealedMessage = strMessage; //start with a copy
		string strCRC;
		uint CRC;
		try
		{
			CRC = CEpass.ComputeCRC(strMessage);
			strCRC = CEpass.EncodeCRC(CRC); //create user convenient format
			// The seal is prepended, not appended: the CRC covers only the original message, and
			// SealIsUnbroken relies on stripping the tag to recompute over the same text.
			strSealedMessage = "<MSGKEY>" + strCRC + "</MSGKEY>" + strMessage;
		}
		catch
		{
			throw;
		}
		return (strSealedMessage);
	} // end function SealMessage


	/// <summary>
	/// This function verifies the Seal of the message for the CRC to validate the message's
	/// integrity.
	/// </summary>
	/// <param name="strMessage">The message to be checked for integrity</param>
	/// <returns>True of the message's Seal (CRC) is unbroken and False if it's not.</returns>
	public bool SealIsUnbroken(ref string strMessage)
	{
		uint CRC_claimedByDevice = 0;
		uint CRC_computedBySender = 0;

		try
		{
			// Without a MSGKEY tag both values stay 0 and the result is true, so an unsealed
			// message is reported as unbroken.
			if (xmlExists(strMessage, "<MSGKEY>"))
			{
				// Removes the whole MSGKEY element from strMessage through the ref, so the CRC
				// computed next covers the remaining text, and the caller gets the message back
				// without the seal.
				CRC_claimedByDevice = CEpass.DecodeCRC(xmlExtract("<MSGKEY>", ref strMessage, false));
				CRC_computedBySender = CEpass.ComputeCRC(strMessage);
			}
		}
		catch
		{
			throw;
		}
		return (CRC_computedBySender == CRC_claimedByDevice); // return boolean result
	} // end function SealIsUnbroken


	/// <summary>
	///  Encrypt a 25 character string to a 25 character encrypted string
	/// </summary>
	/// <param name="str">String to be encrypted</param>
	/// <returns></returns>
	public string Encrypt25(string str)
	{
		return (CEpass.EncryptString25(str));
	} // end function Encry25


	/// <summary>
	/// Decrypt a 25 character String from a 25 character encrypted string
	/// </summary>
	/// <param name="str">String to be decrypted</param>
	/// <returns></returns>
	public string Decrypt25(string str)
	{
		return (CEpass.DecryptString25(str));
	} // end function Decrypt25



	/// <summary>
	/// Gets an XML token like <XYZ/> or  <XYZ> FOOBARBAZ </XYZ> or <SIGNONRQ VER="0200">
	/// from a string containing one or more valid XML tokens.
	/// when a request or response arrives this function can be used to separate it into
	/// smaller request.  This is also preserved in the member variable m_strXmlRequest
	/// for continued processing. 
	/// </summary>
	/// <param name="strRequest">The string from which to extract the XML token</param>
	/// <param name="strToken">The token to extract. Use the format &lt;XYZ&gt; for begin
	/// and end tokens, or &lt;XYZ/&gt; for a standalone token.</param>
	/// <returns>Returns the the entire token: data: and another token</returns>
	public string getXmlRQ(string strRequest, string strToken)
	{
		string strXmlToken = "";

		try
		{
			// Caches the extracted content into m_strXmlRequest, so later read calls work inside
			// this token.
			strXmlToken = this.getXml(strRequest, strToken, true);
		}
		catch
		{
			throw;
		}
		return (strXmlToken);
	} // end function GetXmlRQ

	/// <summary>
	/// ends an XML Request
	/// </summary>
	public void endXmlRQ()
	{
		this.m_bXmlTokensToProcess = false;
		this.m_strXmlRequest = null;
	} // end function endXmlRQ

	/// <summary>
	/// The member variable m_strXmlRequest is consumed as a part of this process
	/// Sees if a token exists in the xml request; useful when there are many
	/// possible tokens but only a few will appear in any particular request.
	/// returns true if the token is found, false if not
	/// </summary>
	/// <param name="strToken">Token to be checked for</param>
	/// <returns>true if the token is located, false if not</returns>
	public bool xmlExists(string strToken)
	{
		bool TokenExists = false;

		try
		{
			TokenExists = xmlExists(this.m_strXmlRequest, strToken);
		}
		catch
		{
			throw;
		} // end try

		return (TokenExists);

	} // end function xmlExists

	/// <summary>
	/// Sees if a token exists in the XML request; useful when there are many
	/// possible tokens but only a few will appear in any particular request
	/// optionally changes the current grome xml request buffer to 
	/// just hold the item found.
	/// </summary>
	/// <param name="strToken">Token to check for</param>
	/// <param name="bCacheBuffer">true or false - should we change the cached buffer</param>
	/// <returns>true of false if the buffer exists</returns>
	public bool xmlExists(string strToken, bool bCacheBuffer)
	{
		bool TokenExists = false;

		try
		{
			if (this.xmlExists(strToken) == true)
			{
				if (bCacheBuffer)
				{
					this.m_strXmlRequest = this.readXml(strToken);
				} // end if processing
				TokenExists = true;
			} // end if the token was found in the request

		} // end try

		catch
		{
			throw;
		} // end try

		return (TokenExists);

	} //end function xmlExists

	/// <summary>
	///Sees if a token exists in an XML request; useful when there are many
	///possible tokens but only a few will appear in any particular request
	/// </summary>
	/// <param name="strBuffer">Buffer to look for the item in</param>
	/// <param name="strToken">Token to check for</param>
	/// <returns>true or false the buffer exists</returns>
	public bool xmlExists(string strBuffer, string strToken)
	{
		bool TokenExists = false;

		try
		{
			// Sets the processing flag even when the token is absent.
			this.m_bXmlTokensToProcess = true;

			// Plain substring search, ordinal for this overload; a null buffer throws
			// NullReferenceException.
			if (strBuffer.IndexOf(strToken) >= 0)
			{
				TokenExists = true;
			}
		}

		catch
		{
			throw;
		} // end catch

		return (TokenExists);
	} //end function xmlExists


	/// <summary>
	/// Sees if a token exists in an XML request; optionally changes the 
	/// grome buffer to just hold the item found.
	/// </summary>
	/// <param name="strBuffer">Buffer to look for the item in</param>
	/// <param name="strToken">Token to check for</param>
	/// <param name="bCacheBuffer"></param>
	/// <returns></returns>
	public bool xmlExists(string strBuffer, string strToken, bool bCacheBuffer)
	{
		bool TokenExists = false;

		try
		{
			if (bCacheBuffer)
			{
				// write fresh buffer; this is the only way to allow 
				// client to enter a bad strRequest
				this.m_strXmlRequest = strBuffer;
			}

			TokenExists = this.xmlExists(strBuffer, strToken);

		}
		catch
		{
			throw;
		} // end catch

		return (TokenExists);

	} // end function xmlExists


	/// <summary>
	/// This is the real workhorse for parsing out XML.  There are issues
	/// with this simple parser (and it's insufficiency) which need
	/// future consideration, such as:
	/// Tags within other tags are unlikely to be trapped correctly.
	/// A StringTokenizer is probably even better, or mabybe including the
	/// token inside the outer tokens.
	/// </summary>
	/// <param name="str">String from which to extract the XML token</param>
	/// <param name="strToken">Item to extract; may contain Begin and End, or single tokens.
	/// must be in the frm <TAG> or </TAG>
	/// </param>
	/// <param name="bCacheBuffer">Sets a flag for extraction</param>
	/// <returns>value of the tokend or looked for object</returns>
	public string getXml(string str, string strToken, bool bCacheBuffer)
	{
		// Returns an empty string when the token is absent and, with bCacheBuffer, caches that
		// empty string too.
		string strXmlToken = "";

		try
		{
			// trim to Start_Tag </Start_Tag> or <Single_Tag/>
			string strEndToken = strToken.Substring(0, 1) + "/" + strToken.Substring(1);

			if (str.IndexOf(strToken) >= 0)
			{
				this.m_bXmlTokensToProcess = true;
				strXmlToken = this.getXml(str, strToken);

			} // end if strXmlRequest.IndexOf(strToken) >=0 then

			if (bCacheBuffer)
			{
				this.m_strXmlRequest = strXmlToken;
			} // end if process and cache result

		}
		catch
		{
			throw;
		} // end try

		return (strXmlToken);
	} // end function getXml


	/// <summary>
	/// Gets an XML token like <XYZ/> or  <XYZ> FOOBARBAZ </XYZ> or <SIGNONRQ VER="0200">
	/// from a string containing one or more valid XML tokens
	/// when a request or response arrives this function can be used to separate it into
	/// smaller request.  This is also preserved in the member variable m_strXmlRequest
	/// for continued processing
	/// </summary>
	/// <param name="strBuffer">Buffer to extract the token from</param>
	/// <param name="strToken">Token to grab</param>
	/// <param name="bCacheBuffer"></param>
	/// <param name="bIncludeTokens"></param>
	/// <param name="strDefault"></param>
	/// <returns>a string of the expected type.</returns>
	public string getXml(string strBuffer, string strToken, 
		bool bCacheBuffer, bool bIncludeTokens, string strDefault)
	{
		string strResult = "";

		try
		{
			// trim to Start_Tag </Start_Tag> or <Single_Tag/>
			string strEndToken = strToken.Substring(0, 1) + "/" + strToken.Substring(1);

			if (strBuffer.IndexOf(strToken) >= 0)
			{
				this.m_bXmlTokensToProcess = true;
				strResult = this.getXml(strBuffer, strToken);
			}
			else
			{
				strResult = strDefault;
			} // end if strXmlRequest.IndexOf(strToken) >=0 then

			if (bIncludeTokens)
			{
				// The tags are wrapped around the result even when the default was used, e.g.
				// default "0" with <AMT> gives "<AMT>0</AMT>".
				strResult = strToken + strResult + strEndToken;
			} // end if token is being included

			if (bCacheBuffer)
			{
				this.m_strXmlRequest = strResult;
			} // end if process and cache result

		}
		catch
		{
			throw;
		} // end try

		return (strResult);

	} // end function GetXml

	/// <summary>
	/// Extracts a TOKEN from a buffer.
	/// </summary>
	/// <param name="str"></param>
	/// <param name="strToken"></param>
	/// <returns></returns>
	public string getXml(string strBuffer, string strToken)
	{
		int iPosition = 0;
		string strResult = "";

		try
		{
			// Builds the end tag by inserting "/" after the first character: "<PART>" becomes
			// "</PART>".
			string strEndToken = strToken.Substring(0, 1) + "/" + strToken.Substring(1);
			strResult = this.parseToken(ref strBuffer, strToken, strEndToken, false, ref iPosition);
		}
		catch
		{
			//delegate to calling routine
			throw;
		} // end try

		// Text is decoded after extraction, turning the placeholder sequence back into "<".
		return (this.DecodeText(strResult));

	} // end function getXml


	/// <summary>
	/// Wraps a value in the given token and its matching end token
	/// </summary>
	/// <param name="strToken">Start token, ex: &lt;PART&gt;</param>
	/// <param name="strValue">Value to place between the tokens</param>
	/// <returns></returns>
	public string addToken(string strToken, string strValue)
	{
		string strResult = "";

		try
		{
			// Every "<" in the token is replaced, so a token written with attributes also puts
			// them into the end tag.
			strResult = strToken + strValue + strToken.Replace("<", "</");
		}
		catch
		{
			throw;
		} // end try

		return (strResult);
	} // end function addToken

	/// <summary>
	/// Wraps the string form of a value in the given token and its matching end token
	/// </summary>
	/// <param name="strToken">Start token, ex: &lt;PART&gt;</param>
	/// <param name="value">Value to place between the tokens</param>
	/// <returns></returns>
	public string addToken(string strToken, object value)
	{
		// A null value throws NullReferenceException, unlike the string overload, which
		// concatenates null as empty.
		return (strToken + value.ToString() + strToken.Replace("<", "</"));
	} // end function addToken


	/// <summary>
	/// Parses a token like this: &lt;WHOLE/&gt; or &lt;PART&gt; I am a part &lt;/PART&gt;
	/// from a string.  In the device interface there can be multiple Begin and end tokens.
	/// this function will parse out both, but since it uses indexOf, is not guaranteed to work
	/// in the case of nexted tokens.  In this case, the outermost tokens parse out first.
	/// The remaining string after the token is not removed.  Use the simple class functions
	/// in order to manage multiple call states.
	/// </summary>
	/// <param name="str">String to search</param>
	/// <param name="startToken">Start of the token to Find .ex: &lt;PART&gt;</param>
	/// <param name="endToken">End of the token to find. ex:  &lt;/PART&gt;</param>
	/// <param name="bRewind">True to  start from the beginning of the string</param>
	/// <param name="iPosition">The position to start looking from, if bRewind is true</param>
	/// <returns></returns>
	/// <remarks>a start token might be something like 
	/// &lt;ABC DEF="GHI" KEY="HOLYMOSES"&gt; or &lt;GEE&gt;
	/// just need a parse algorithm that finds the first "&lt;" and the 
	/// last ")" or the first ">" (whichever is encountered first)
	/// </remarks>
	public string parseToken(ref string str, string startToken, string endToken,
		bool bRewind, ref int iPosition)
	{

		string xmlToken = "";
		string strSubString = "";

		try
		{

			if (bRewind == true)
			{
				iPosition = 0;
			}

			// Only the text from iPosition on is searched; the indices below are relative to this
			// substring, not to str.
			strSubString = str.Substring(iPosition);

			// When IndexOf returns -1, BeginIndex becomes Length - 1, which the next check catches
			// as "not found".
			int BeginIndex = strSubString.IndexOf(startToken) + startToken.Length;

			if (BeginIndex < startToken.Length)
			{
				return (xmlToken);
			}

			xmlToken = strSubString.Substring(BeginIndex);
			int EndIndex = xmlToken.IndexOf(endToken);

			// An end tag found immediately after the start (empty content) is treated like a
			// missing one and returns "".
			if (EndIndex >= 1) // guard against <ITEM/> strRequest no end tags and no have IndexOf zero problem on item start
			{
				xmlToken = xmlToken.Substring(0, EndIndex);
			}
			else
			{
				xmlToken = "";
				return (xmlToken);
			} // end if - else


			// try to float the index to the end of where we have been
			iPosition += (BeginIndex + EndIndex);

		}
		catch
		{
			//delegate to caller 
		} // end try

		return (xmlToken); // do not trim or pad this result - let the caller decide

	} // end function parseToken

	/// <summary>
	/// Grabs an XML token from a series of requests
	/// </summary>
	/// <param name="strRequest"></param>
	/// <param name="strToken"></param>
	/// <returns></returns>
	public string readXml(string strToken)
	{
		string strResult = "";

		try
		{
			strResult = this.getXml(this.m_strXmlRequest, strToken);
		}
		catch
		{
			throw;
		}
		return (strResult);
	} // end function readXml

	/// <summary>
	/// grabs an XML token; optionally caches the result
	/// </summary>
	/// <param name="strRequest"></param>
	/// <param name="strToken"></param>
	/// <param name="bCacheResult"></param>
	/// <returns></returns>
	public string readXml(string strToken, bool bCacheResult)
	{
		string strResult = "";

		try
		{
			// With caching the buffer is replaced by the token, which is returned either way.
			if (!bCacheResult)
			{
				strResult = this.getXml(this.m_strXmlRequest, strToken);
			}
			else
			{
				this.m_strXmlRequest = this.getXml(this.m_strXmlRequest, strToken);
			} // end if 

		}
		catch
		{
			throw;
		}
		if (bCacheResult)
		{
			return (this.m_strXmlRequest);
		}
		else
		{
			return (strResult);
		}

	} // end function readXmlToken

	/// <summary>
	/// Grabs a token or a default value
	/// </summary>
	/// <param name="strToken"></param>
	/// <param name="strDefault"></param>
	/// <returns></returns>
	public string readXml(string strToken, string strDefault)
	{
		string strResult = strDefault;

		try
		{
			if (this.xmlExists(strToken))
			{
				strResult = this.readXml(strToken);
			} // end if token exists

		}
		catch
		{
			throw;
		}
		return (strResult);
	} //end function readXmlToken


	/// <summary>
	/// Reads a token as a double
	/// </summary>
	/// <param name="strToken"></param>
	/// <returns></returns>
	public double readXmlDouble(string strToken)
	{
		double dResult = 0;

		try
		{
			// TryParse failure leaves 0, so an unparsable value reads the same as an explicit
			// zero; messages carry a dot decimal, whatever the device's culture.
			Double.TryParse(this.getXml(this.m_strXmlRequest, strToken), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out dResult);
		}
		catch
		{
			throw;
		} // end try

		return (dResult);
	} // end function readXmlDouble


	/// <summary>
	/// Reads a token as a Double; returns a default value
	/// </summary>
	/// <param name="strToken"></param>
	/// <param name="nDefault"></param>
	/// <returns></returns>
	public double readXmlDouble(string strToken, double nDefault)
	{
		double nVal = nDefault;

		try
		{
			if (this.xmlExists(strToken))
			{
				nVal = this.readXmlDouble(strToken);
			}
		}
		catch
		{
			throw;
		} // end try

		return (nVal);
	} // end function readXmlDouble



	/// <summary>
	/// Reads a token as a long
	/// </summary>
	/// <param name="strToken"></param>
	/// <returns></returns>
	public long readXmlLong(string strToken)
	{
		long nResult = 0;

		try
		{
			Int64.TryParse(this.getXml(this.m_strXmlRequest, strToken), out nResult);
		}
		catch
		{
			throw;
		} // end try

		return (nResult);
	} // end readXmlLong


	/// <summary>
	/// Reads a token as a long; returns a default value
	/// </summary>
	/// <param name="strToken"></param>
	/// <param name="nDefault"></param>
	/// <returns></returns>
	public long readXmlLong(string strToken, long nDefault)
	{
		long nVal = nDefault;

		try
		{
			if (this.xmlExists(strToken))
			{
				nVal = this.readXmlLong(strToken);
			}
		}
		catch
		{
			throw;
		} // end try

		return (nVal);
	} // end function readXmlLong



	/// <summary>
	/// Reads a token as an int
	/// </summary>
	/// <param name="strToken"></param>
	/// <returns></returns>
	public int readXmlInt(string strToken)
	{
		int nResult = 0;

		try
		{
			Int32.TryParse(this.getXml(this.m_strXmlRequest, strToken), out nResult);
		}
		catch
		{
			throw;
		} // end try

		return (nResult);
	} // end function readXmlInt


	/// <summary>
	/// Reads a token as an integer; returns a default value
	/// </summary>
	/// <param name="strToken"></param>
	/// <param name="nDefault"></param>
	/// <returns></returns>
	public int readXmlInt(string strToken, int nDefault)
	{
		int nVal = nDefault;

		try
		{
			if (this.xmlExists(strToken))
			{
				nVal = this.readXmlInt(strToken);
			}
		}
		catch
		{
			throw;
		} // end try

		return (nVal);
	} // end end readXmlInt



	/// <summary>
	/// Reads a token as a Decimal
	/// </summary>
	/// <param name="strToken"></param>
	/// <returns></returns>
	public decimal readXmlDecimal(string strToken)
	{
		try
		{
			decimal nResult = 0;

			Decimal.TryParse(this.getXml(this.m_strXmlRequest, strToken), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out nResult);

			return (nResult);

		}
		catch
		{
			throw;
		} // end try

	} // end function readXmlDecimal


	/// <summary>
	/// Reads a token as a decimal; returns a default value
	/// </summary>
	/// <param name="strToken"></param>
	/// <param name="nDefault"></param>
	/// <returns></returns>
	public decimal readXmlDecimal(string strToken, decimal nDefault)
	{

		try
		{
			decimal nVal = nDefault;

			if (this.xmlExists(strToken))
			{
				nVal = this.readXmlDecimal(strToken);
			}
			return (nVal);
		}
		catch
		{
			throw;
		} // end try

	} // end function readXmlDecimal




	/// <summary>
	/// Reads a token as a Datetime
	/// </summary>
	/// <param name="strToken"></param>
	/// <returns></returns>
	public DateTime readXmlDateTime(string strToken)
	{
		DateTime dtResult = new DateTime();
		try
		{
			// The value must be at least 14 digits in yyyyMMddHHmmss form, or Substring or Convert
			// throws to the caller.
			dtResult = this.xmlTs2DateTime(this.getXml(this.m_strXmlRequest, strToken));

		}
		catch
		{
			throw;
		} // end try

		return (dtResult);
	} // end function readXmlDateTime


	/// <summary>
	/// Reads a token as a Datetime; returns a default value
	/// </summary>
	/// <param name="strToken"></param>
	/// <param name="dtDefault"></param>
	/// <returns></returns>
	public DateTime readXmlDateTime(string strToken, DateTime dtDefault)
	{
		DateTime dtResult = dtDefault;

		try
		{
			if (this.xmlExists(strToken))
			{
				dtResult = this.readXmlDateTime(strToken);
			}

		}
		catch
		{
			throw;
		} // end try

		return (dtResult);

	} // end function readXmlDateTime



	/// <summary>
	/// Reads a token as a datetime type in LOCAL dateTime
	/// </summary>
	/// <param name="strToken"></param>
	/// <returns></returns>
	public DateTime readXmlLocalDateTime(string strToken)
	{
		DateTime dtResult = new DateTime();

		try
		{
			dtResult = this.xmlTs2LocalDateTime(this.getXml(this.m_strXmlRequest, strToken));

		}
		catch
		{
			throw;
		} // end try

		return (dtResult);

	} // end function readXmlDateTime



	/// <summary>
	/// Reads a token as a datetime; supplies a default of that supplied in 
	/// the function call.
	/// </summary>
	/// <param name="strToken"></param>
	/// <param name="dtDefault"></param>
	/// <returns></returns>
	public DateTime readXmlLocalDateTime(string strToken, DateTime dtDefault)
	{
		DateTime dtResult = dtDefault;

		try
		{
			if (this.xmlExists(strToken))
			{
				dtResult = this.readXmlLocalDateTime(strToken);
			}

		}
		catch
		{
			throw;
		} // end try

		return (dtResult);

	} // end function readXmlDateTime



	/// <summary>
	/// Reads a token as a bool
	/// </summary>
	/// <param name="strToken"></param>
	/// <returns></returns>
	public bool readXmlBool(string strToken)
	{
		try
		{
			bool bResult = false;

			Boolean.TryParse(this.getXml(this.m_strXmlRequest, strToken), out bResult);

			return (bResult);

		}
		catch
		{
			throw;
		} // end try

	} // end function readXmlBool


	/// <summary>
	/// Reads a token as a bool; returns a default value
	/// </summary>
	/// <param name="strToken"></param>
	/// <returns></returns>
	public bool readXmlBool(string strToken, bool nDefault)
	{

		try
		{
			bool bVal = nDefault;

			if (this.xmlExists(strToken))
			{
				bVal = this.readXmlBool(strToken);
			}
			return (bVal);

		}
		catch
		{
			throw;
		} // end try

	} // end function readXmlBool

	/// <summary>
	/// Gets the next token from an XML request from the model
	/// </summary>
	/// <param name="strToken"></param>
	/// <returns></returns>
	public string xmlGetNext(string strToken)
	{
		string strHold = "";

		try
		{
			if (this.xmlExists(this.m_strXmlRequest, strToken))
			{
				strHold = this.getXml(this.m_strXmlRequest, strToken);
				// chop off our parsed token
				this.m_strXmlRequest = this.xmlMovePast(strToken);
				// Checks the shortened buffer for another occurrence of the same token.
				this.m_bXmlTokensToProcess = this.xmlExists(strToken);
			}
			else
			{
				this.m_bXmlTokensToProcess = false;
			}
			return (strHold);
		}
		catch
		{
			throw;
		} // end try
	} // end function xmlGetNext

	/// <summary>
	/// Moves the string index past the given token as of the last call
	/// uses the member variables m_strXmlRequest to manage the status of
	/// the request within the process.
	/// </summary>
	/// <param name="strToken"></param>
	/// <returns></returns>
	public string xmlMovePast(string strToken)
	{
		this.m_bXmlTokensToProcess = true;
		string strResult = "";

		try
		{
			string strTargetToken = strToken.Replace("<", "</");
			// + 1 to account for "<"
			int sPos = (m_strXmlRequest.IndexOf(strTargetToken) + strTargetToken.Length);

			// A missing end tag gives sPos = Length - 1, below the end tag length; an end tag at
			// the very end of the buffer also stops with "".
			if ((sPos >= strTargetToken.Length) && (sPos < m_strXmlRequest.Length))
			{
				return (m_strXmlRequest.Substring(sPos)); // result 
			}
			else
			{
				// at end of request? 
				this.m_bXmlTokensToProcess = false;
				return (strResult);
			}
		}
		catch
		{
			// we need to clear the member variable,
			// but better to log here.
			throw;
		} // end try

	} // end function xmlMovePast

	/// <summary>
	/// Moves the string index past the given token as of the last call
	/// uses a passing reference to the string, and a ref to the index location.
	/// it will update the index location to point just past our hoss url.
	/// </summary>
	/// <param name="strToken"></param>
	/// <param name="strRequest"></param>
	/// <param name="bMoreRequestsToProcess"></param>
	/// <returns></returns>
	public string xmlMovePast(string strToken, string strRequest,
		ref bool bMoreRequestsToProcess)
	{

		string strResult = "";

		try
		{
			bMoreRequestsToProcess = true;
			string strTargetToken = strToken.Replace("<", "</");
			// + 1 to account for "<"
			int sPos = (strRequest.IndexOf(strTargetToken) + strTargetToken.Length);

			if ((sPos >= strTargetToken.Length) && (sPos < strRequest.Length))
			{
				return (strRequest.Substring(sPos)); // result 
			}
			else
			{
				// we are at the end of the search
				bMoreRequestsToProcess = false;
			}
		}
		catch
		{
			// we need to clear the member variable,
			// but better to log here.
			throw;
		} // end try

		return (strResult);

	} // end function xmlMovePast


	/// <summary>
	/// Extracts from the passed string ref and returns just the extracted token
	/// </summary>
	/// <param name="strToken"></param>
	/// <param name="strRequest"></param>
	/// <param name="bMoreRequestsToProcess"></param>
	/// <returns></returns>
	public string xmlExtract(string strToken, ref string strRequest,
		ref bool bMoreRequestsToProcess)
	{
		string strResult = "";

		try
		{
			bMoreRequestsToProcess = true;
			string strTargetToken = strToken.Replace("<", "</");
			int sPosBegin = strRequest.IndexOf(strToken);
			// A missing end tag gives sPosEnd = Length - 1, failing the first test; the content
			// from start tag through end tag is cut out of strRequest.
			int sPosEnd = strRequest.IndexOf(strTargetToken) + strTargetToken.Length;

			// + 1 in midterm for "<"
			if ((sPosEnd >= strTargetToken.Length)
				&& (sPosEnd > sPosBegin)
				&& (sPosBegin >= 0)
				&& (sPosEnd <= strRequest.Length))
			{
				strResult = strRequest.Substring(sPosBegin, (sPosEnd - sPosBegin));
				strRequest = strRequest.Remove(sPosBegin, (sPosEnd - sPosBegin));
				return (strResult); // result
			}
			else
			{
				// we are at the end of the search
				bMoreRequestsToProcess = false;
			}
		}
		catch
		{
			throw;
		} // end try

		return (strResult);

	} // end function xmlExtract

	/// <summary>
	/// Extracts the token and the content of the token from a string ref.
	/// </summary>
	/// <param name="strToken">token prefix to check fo</param>
	/// <param name="strRequest">sring to reverence</param>
	/// <returns></returns>
	public string xmlExtract(string strToken, ref string strRequest,
		 bool bIncludeToken= true)
	{
		string strResult = "";

		try
		{
			int sPosBegin, sPosEnd ,iFormulaIndexStart, iFormulaIndexEnd;

			string strTargetToken = strToken.Replace("<", "</");
			sPosBegin = strRequest.IndexOf(strToken);
			sPosEnd = strRequest.IndexOf(strTargetToken) + strTargetToken.Length;

			//determine if the token is to be shown...
			if (bIncludeToken)
			{
				iFormulaIndexStart = sPosBegin;
				iFormulaIndexEnd = sPosEnd;
			}
			else
			{
				// Without tags, the content runs from just after the start tag to just before the
				// end tag, e.g. "<A>xy</A>" gives "xy".
				iFormulaIndexStart = strRequest.IndexOf(strToken) + strToken.Length;
				iFormulaIndexEnd = strRequest.IndexOf(strTargetToken);
			}

			// + 1 in midterm for "<"
			if ((sPosEnd >= strTargetToken.Length)
				&& (sPosEnd > sPosBegin)
				&& (sPosBegin >= 0)
				&& (sPosEnd <= strRequest.Length))
			{
				strResult = strRequest.Substring(iFormulaIndexStart, (iFormulaIndexEnd - iFormulaIndexStart));
				strRequest = strRequest.Remove(sPosBegin, (sPosEnd - sPosBegin));
			}
		}
		catch
		{
			throw;
		} // end try

		return (strResult);

	} // end function xmlExtract


	/// <summary>
	/// Converts a Timestamp from XML 14-digit long format to
	/// a GMT (UTC) .NET standard DateTime object
	/// </summary>
	/// <param name="strXmlTs"></param>
	/// <returns></returns>
	public DateTime xmlTs2DateTime(string strXmlTs)
	{
		try
		{
			// Fixed positions: "20240131235959" splits into 2024, 01, 31, 23, 59, 59; extra
			// characters after 14 are ignored.
			int nYr = Convert.ToInt16(strXmlTs.Substring(0, 4));
			int nMo = Convert.ToInt16(strXmlTs.Substring(4, 2));
			int nDy = Convert.ToInt16(strXmlTs.Substring(6, 2));
			int nHr = Convert.ToInt16(strXmlTs.Substring(8, 2));
			int nMn = Convert.ToInt16(strXmlTs.Substring(10, 2));
			int nSec = Convert.ToInt16(strXmlTs.Substring(12, 2));

			// Kind is Unspecified even though the value is treated as UTC; ConvertTimeFromUtc
			// accepts Unspecified as UTC.
			return (new DateTime(nYr, nMo, nDy, nHr, nMn, nSec, DateTimeKind.Unspecified));
		}
		catch
		{
			// allow the caller to deal with their bad format 
			throw;
		} // end try
	} // end function xmlTs2DateTime


	/// <summary>
	/// Converts a .NET standard date time object to a 14-digit
	/// long timestamp fidelity object
	/// </summary>
	/// <param name="dt"></param>
	/// <returns></returns>
	public string dateTime2XmlTs(DateTime dt)
	{
		try
		{
			// forces 4 for year even on years below 1000
			string strYear = dt.Year.ToString().PadLeft(4, '0');
			// forces 2 digits for month even if 1-9
			string strMon = dt.Month.ToString().PadLeft(2, '0');
			// forces 2 for day (even 1-9)
			string strDay = dt.Day.ToString().PadLeft(2, '0');
			// forces 2 for hour (even if 0-9)
			string strHr = dt.Hour.ToString().PadLeft(2, '0');
			// forces 2 for minutes (even if 0-9)
			string strMn = dt.Minute.ToString().PadLeft(2, '0');
			// forces 2 for seconds (even if 0-9)
			string strSec = dt.Second.ToString().PadLeft(2, '0');

			// Fixed-width output of 14 characters, the inverse of xmlTs2DateTime; seconds are
			// truncated, not rounded.
			return (strYear + strMon + strDay + strHr + strMn + strSec);
		}
		catch
		{
			throw;
		} // end try

	} // end function dateTime2XmlTs



	/// <summary>
	/// Converts a Timestamp from XML 14-digit long format to
	/// a Local Time .NET standard DateTime object
	/// </summary>
	/// <param name="strXmlTs"></param>
	/// <returns></returns>
	public DateTime xmlTs2LocalDateTime(string strXmlTs)
	{
		try
		{
			DateTime dtInUTC = this.xmlTs2DateTime(strXmlTs);

			return (TimeZoneInfo.ConvertTimeFromUtc(dtInUTC, TimeZoneInfo.Local));
		}
		catch
		{
			// allow the caller to deal with their bad format 
			throw;
		} // end try

	} // end function xmlTs2LocalDateTime



	/// <summary>
	/// Converts a Timestamp from XML 14-digit long format to
	/// a Time Zone specfic DateTime object
	/// </summary>
	/// <param name="strXmlTs"></param>
	/// <param name="strTimeZoneId"></param>
	/// <returns></returns>
	public DateTime xmlTs2LocalDateTime(string strXmlTs, string strTimeZoneId)
	{
		try
		{
			DateTime dtInUTC = this.xmlTs2DateTime(strXmlTs);

			return (TimeZoneInfo.ConvertTimeFromUtc(dtInUTC,
				TimeZoneInfo.FindSystemTimeZoneById(strTimeZoneId)));
		}
		catch
		{
			// allow the caller to deal with their bad format 
			throw;
		} // end try

	} // end function xmlTs2LocalDateTime


	/// <summary>
	/// Converts a LOCAL TIME .NET standard date time object to a 14-digit
	/// long timestamp fidelity object
	/// </summary>
	/// <param name="dt"></param>
	/// <returns></returns>
	public string localDateTime2XmlTs(DateTime dt)
	{
		try
		{
			// ConvertTimeToUtc throws if dt has Kind Utc, since its kind does not match the local
			// source zone.
			DateTime dtInUTC = TimeZoneInfo.ConvertTimeToUtc(dt, TimeZoneInfo.Local);

			return (this.dateTime2XmlTs(dtInUTC));
		}
		catch
		{
			throw;
		} // end try
	} // end function localDateTime2XmlTs


	/// <summary>
	/// Converts a TimeZone specified DateTime object to a 14-digit
	/// long timestamp fidelity object
	/// </summary>
	/// <param name="dt"></param>
	/// <returns></returns>
	public string localDateTime2XmlTs(DateTime dt, string strTimeZoneId)
	{
		try
		{
			DateTime dtInUTC = TimeZoneInfo.ConvertTimeToUtc(dt,
				TimeZoneInfo.FindSystemTimeZoneById(strTimeZoneId));

			return (this.dateTime2XmlTs(dtInUTC));
		}
		catch
		{
			throw;
		} // end try
	} // end function localDateTime2XmlTs

	/// <summary>
	/// this function replaces the '<' with a reversed colon.  This is necessary since MSXML 
	/// does not appear to be able to handle 4 levels of nesting within XML streams and 
	/// will assume this is a four-tuple SAX parsed data structure
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	public string EncodeText(string text) 
	{
		// Encode and decode are inverse only if the placeholder sequence never appears in the
		// original text.
		return (text.Replace("<", "&#58;"));
	}
	/// <summary>
	/// this function decodes the information that was encoded above to allow for nesting by MSXML
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	public string DecodeText(string text)
	{
		return (text.Replace("&#58;","<"));
	}

} // end class  CFramework
