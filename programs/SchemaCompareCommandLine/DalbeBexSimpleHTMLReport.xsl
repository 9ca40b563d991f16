<?xml version="1.0" encoding="utf-8"?>
<!-- Written for this build: the simple HTML report's stylesheet is in no file of the first commit.
     It turns ReportGenerator's XML (comparison/datasources/differences) into one table of the
     differences and, under it, each object's SQL side by side. includeidenticals: "true" keeps
     the identical objects (status equal). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:param name="includeidenticals" select="'false'"/>
  <xsl:variable name="shown" select="/comparison/differences/difference[$includeidenticals = 'true' or not(@status = 'equal')]"/>
  <xsl:template match="/comparison">
    <html>
      <head><title>Comparison of <xsl:value-of select="datasources/datasource[@id='1']/database"/> and <xsl:value-of select="datasources/datasource[@id='2']/database"/></title></head>
      <body>
        <h1>Comparison of <xsl:value-of select="datasources/datasource[@id='1']/database"/> and <xsl:value-of select="datasources/datasource[@id='2']/database"/></h1>
        <p><xsl:value-of select="@timestamp"/></p>
        <table border="1">
          <tr><th>Type</th><th><xsl:value-of select="datasources/datasource[@id='1']/database"/></th><th>Status</th><th><xsl:value-of select="datasources/datasource[@id='2']/database"/></th></tr>
          <xsl:for-each select="$shown">
            <tr><td><xsl:value-of select="@objecttype"/></td><td><xsl:value-of select="object[@id='1']"/></td><td><xsl:value-of select="@status"/></td><td><xsl:value-of select="object[@id='2']"/></td></tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="$shown">
          <h2><xsl:value-of select="@objecttype"/>&#160;<xsl:value-of select="object[@id='1'][. != ''] | object[@id='2'][../object[@id='1'] = '']"/></h2>
          <table border="1">
            <xsl:for-each select="comparisonstrings/line">
              <tr><xsl:if test="@type = 'different'"><xsl:attribute name="style">background:#fdd</xsl:attribute></xsl:if><td><pre><xsl:value-of select="left"/></pre></td><td><pre><xsl:value-of select="right"/></pre></td></tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
