<?xml version="1.0" encoding="utf-8"?>
<!-- Style of the compare view: per device instance the parameters whose two values differ, under the
     two column headings the comparer names; the comparer's text when nothing differs. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:param name="DATADIRECTORY" /><xsl:param name="NODIFFERENCESFOUNDTEXT" />
  <xsl:template match="/ParameterComparison">
    <html><body>
      <h3><xsl:value-of select="@DocumentTitle" /> - <xsl:value-of select="@DTMName" /></h3>
      <xsl:if test="NODIFFERENCESFOUND"><p><xsl:value-of select="$NODIFFERENCESFOUNDTEXT" /></p></xsl:if>
      <xsl:for-each select="DeviceInstances/DeviceInstance">
        <table border="1">
          <tr><xsl:for-each select="ColumnHeaders/ColumnHeader"><th><xsl:value-of select="@Text" /></th></xsl:for-each></tr>
          <tr><td><xsl:value-of select="@DeviceID" /></td><td><xsl:value-of select="@DeviceAddress" /></td><td><xsl:value-of select="@MainControl" /></td><td><xsl:value-of select="@DirectlyConnected" /></td></tr>
        </table>
        <table border="1">
          <tr><th /><th /><xsl:for-each select="/ParameterComparison/Columns/ColumnHeading"><th><xsl:value-of select="@Text" /></th></xsl:for-each></tr>
          <xsl:for-each select="Rows/Parameter">
            <tr><td><xsl:value-of select="@Id" /></td><td><xsl:value-of select="@Name" /></td><xsl:for-each select="ParameterValue"><td><xsl:value-of select="@Value" /></td></xsl:for-each></tr>
          </xsl:for-each>
        </table>
      </xsl:for-each>
    </body></html>
  </xsl:template>
</xsl:stylesheet>
