<?xml version="1.0" encoding="utf-8"?>
<!-- Written for this build: the interactive report's stylesheet is in no file of the first commit.
     It turns ReportGenerator's XML into one table of the differences; a click on a row shows or
     hides, under it, that object's SQL side by side (a few lines of script). Its texts are the
     parameters XsltReportGenerator passes. reportFileName names the folder InteractiveReport copies
     Reporting/images to (<report>_images); expand.gif there is a blank placeholder marking the rows.
     includeidenticals: "true" keeps the identical objects. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:param name="includeidenticals" select="'false'"/>
  <xsl:param name="reportFileName"/>
  <xsl:param name="PageTitle"/>
  <xsl:param name="vs"/>
  <xsl:param name="Type"/>
  <xsl:param name="Status"/>
  <xsl:param name="Different"/>
  <xsl:param name="Identical"/>
  <xsl:param name="OnlyIn1Title"/>
  <xsl:param name="OnlyIn2Title"/>
  <xsl:param name="viewSQL"/>
  <xsl:param name="enablescript"/>
  <xsl:param name="noSQLError"/>
  <xsl:variable name="db1" select="/comparison/datasources/datasource[@id='1']/database"/>
  <xsl:variable name="db2" select="/comparison/datasources/datasource[@id='2']/database"/>
  <xsl:template match="/comparison">
    <html>
      <head>
        <title><xsl:value-of select="concat($PageTitle, $db1, ' ', $vs, ' ', $db2)"/></title>
        <script type="text/javascript">
          function toggle(id) { var row = document.getElementById(id); row.style.display = row.style.display == 'none' ? '' : 'none'; }
        </script>
      </head>
      <body>
        <h1><xsl:value-of select="concat($PageTitle, $db1, ' ', $vs, ' ', $db2)"/></h1>
        <p><xsl:value-of select="@timestamp"/></p>
        <noscript><p><xsl:value-of select="$enablescript"/></p></noscript>
        <table border="1">
          <tr><th></th><th><xsl:value-of select="$Type"/></th><th><xsl:value-of select="$db1"/></th><th><xsl:value-of select="$Status"/></th><th><xsl:value-of select="$db2"/></th></tr>
          <xsl:for-each select="differences/difference[$includeidenticals = 'true' or not(@status = 'equal')]">
            <tr onclick="toggle('sql{position()}')" title="{$viewSQL}" style="cursor:pointer">
              <td><img src="{$reportFileName}_images/expand.gif" width="9" height="9" alt="+"/></td>
              <td><xsl:value-of select="@objecttype"/></td>
              <td><xsl:value-of select="object[@id='1']"/></td>
              <td>
                <xsl:choose>
                  <xsl:when test="@status = 'different'"><xsl:value-of select="$Different"/></xsl:when>
                  <xsl:when test="object[@id='2'] = ''"><xsl:value-of select="$OnlyIn1Title"/></xsl:when>
                  <xsl:when test="object[@id='1'] = ''"><xsl:value-of select="$OnlyIn2Title"/></xsl:when>
                  <xsl:otherwise><xsl:value-of select="$Identical"/></xsl:otherwise>
                </xsl:choose>
              </td>
              <td><xsl:value-of select="object[@id='2']"/></td>
            </tr>
            <tr id="sql{position()}" style="display:none">
              <td colspan="5">
                <xsl:if test="not(comparisonstrings/line)"><xsl:value-of select="$noSQLError"/></xsl:if>
                <table>
                  <xsl:for-each select="comparisonstrings/line">
                    <tr><xsl:if test="@type = 'different'"><xsl:attribute name="style">background:#fdd</xsl:attribute></xsl:if><td><pre><xsl:value-of select="left"/></pre></td><td><pre><xsl:value-of select="right"/></pre></td></tr>
                  </xsl:for-each>
                </table>
              </td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
